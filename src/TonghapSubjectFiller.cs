/*
 * Pads the integrated-subject tables of each semester database with end-of-term review rows, so
 * that each table's row count reaches the number of timetable periods. The semester boundary ano
 * comes from time_table. Semester 1 rows go through Conn1 and semester 2 rows through Conn2, while
 * period counts always come from Conny's year_table. A running count of 통 rows links the
 * per-subject pass to the final 통 pass, so the second pass only tops up what the first left short.
 */
using System;
using System.Data.OleDb;

namespace dravalio.schoolmaster.apply_changche_jindo_fill {
   public class TonghapSubjectFiller {
      //통합교과(바, 슬, 즐, 통) 차시 채우기, hakgi 0은 1, 2학기 모두
      public void set_tonghapsubj_yeartime_jindo(OleDbConnection Conny, OleDbConnection Conn1, OleDbConnection Conn2, int hakgi, bool apply_tong, string[] tonghapsubjlist, string[] tongsubjlist) {
         // The u1 = '2' row holds the first ano of semester 2. Only its first row is read, and st2
         // is pasted unquoted into the ano comparisons below.
         OleDbCommand cmd = new OleDbCommand("Select st2 From time_table Where u1 = '2' ", Conny);
         OleDbDataReader dr = cmd.ExecuteReader();
         dr.Read();
         string st2 = dr[0].ToString();
         dr.Close();

         // hakgi 0 runs both passes, while 1 or 2 skips the other semester.
         for (int h = 1; h <= 2; h++) {
            if (hakgi != 0 && hakgi != h)
               continue;

            OleDbConnection Connsj = Conn1;
            string hakgi_condi = "ano < " + st2;
            if (h == 2) {
               Connsj = Conn2;
               hakgi_condi = "ano >= " + st2;
            }

            // count2 is the last sno in 통 and is carried through both loops below.
            int count2 = Convert.ToInt32(new OleDbCommand("Select count(sno) From 통", Connsj).ExecuteScalar());
            foreach (string subj in tonghapsubjlist) {
               // Only periods with ailsu '1' or '5' count toward a subject's total.
               int count = Convert.ToInt32(new OleDbCommand("Select count(ano) From year_table Where " +
                  " (asubj = '" + subj + "')" +
                  " and (" + hakgi_condi + ") " +
                  " and (ailsu in('1', '5'))", Conny).ExecuteScalar());
               int count1 = Convert.ToInt32(new OleDbCommand("Select count(sno) From " + subj, Connsj).ExecuteScalar());

               // Appends sno count1+1 through count. For example, 5 periods and 3 existing rows
               // insert sno 4 and 5, and a table already at or above count gets nothing.
               for (int startsno = count1 + 1; startsno <= count; startsno++) {
                  new OleDbCommand("insert into " + subj + "(sno, sdan, ssub, scs, sct) values(" + startsno + ", '학기말 총정리', '한 학기 동안 배운 내용 총정리하기', '1', '1')", Connsj).ExecuteNonQuery();
                  // With apply_tong, each padded row is mirrored into 통 and tagged with its
                  // subject in ayoung.
                  if (apply_tong) {
                     count2++;
                     new OleDbCommand("insert into 통 (sno, ayoung, sdan, ssub, scs, sct) values(" + count2 + ", '" + subj + "', '학기말 총정리', '한 학기 동안 배운 내용 총정리하기', '1', '1')", Connsj).ExecuteNonQuery();
                  }
               }
            }

            // count3 totals the periods of every subject in tongsubjlist for this semester.
            int count3 = Convert.ToInt32(new OleDbCommand("Select count(ano) From year_table Where " +
               " (asubj in ('" + string.Join("', '", tongsubjlist) + "'))" +
               " and (" + hakgi_condi + ") " +
               " and (ailsu in('1', '5'))", Conny).ExecuteScalar());
            // Starts after the rows 통 already holds, including mirrored ones, so a shorter 통 ends
            // with count3 rows. These rows leave ayoung unset.
            for (int startsno = count2 + 1; startsno <= count3; startsno++) {
               new OleDbCommand("insert into 통 (sno, sdan, ssub, scs, sct) values(" + startsno + ", '학기말 총정리', '한 학기 동안 배운 내용 총정리하기', '1', '1')", Connsj).ExecuteNonQuery();
            }
         }
      }
   }
}
