/*
 * Keeps the per-subject progress tables in two databases (reached through Conn1 and Conn2, or
 * sj1.mdb and sj2.mdb) in step with the lesson slots in year_table.mdb. Slots are split at the ano
 * value st2 from time_table: rows with ano below st2 go to the first database and the rest go to
 * the second. Each sync pass first pads a subject table with placeholder rows until it has at
 * least as many rows as there are slots. It then writes each slot's anow into sgno and its aweekt,
 * in ano order, and in the newer and per-class paths renumbers sno afterwards. When ayear in
 * usd.ini is "0", the work switches to per-class tables keyed from jundam.mdb, and make_hangsa_sj
 * rebuilds the 행 tables from sm_md.mdb; the lazily read ayear field is the only state the methods
 * share.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;

namespace set_jucha_aweekt_jindo {
	/// <summary>
	/// Keeps no state except the cached ayear; connections passed in must already be open, because
	/// commands run on them without opening them.
	/// </summary>
	public class ScheduleSyncer {
      /// <summary>
      /// Shortest entry point; runs the full sync with apply_tong false, so the
      /// TonghapSubjectFiller step in set_jindo_sisu is skipped.
      /// </summary>
      public void set_jucha_jindo(OleDbConnection Conn1, OleDbConnection Conn2) {
			set_jucha_jindo(Conn1, Conn2, false);
      }

		/// <summary>
		/// Forwards apply_tong and fixes the two remaining flags at true and false.
		/// </summary>
		public void set_jucha_jindo(OleDbConnection Conn1, OleDbConnection Conn2, bool apply_tong) {
			set_jucha_jindo(Conn1, Conn2, apply_tong, true, false);
		}

      /// <summary>
      /// Fills each subject table in Conn1 from slots with ano &lt; st2 and in Conn2 from slots
      /// with ano &gt;= st2. The k-th slot in ano order goes to the row whose sno equals k, and the
      /// 행 table is filled the same way from slots whose ailsu is '4'.
      /// </summary>
      public void set_jucha_jindo(OleDbConnection Conn1, OleDbConnection Conn2, bool apply_tong, bool apply_tongnae_to_sj, bool apply_sj_to_tongnae) {
         bool edit_sj = true;
			bool edit_row = true;

			// An ayear of "0" switches to the per-class path; the empty st2 makes the innermost
			// set_jindo_sisu_jd read the boundary from time_table itself.
			string ayear = inicls.IniControl.getIni(".\\usd.ini", "login", "ayear");
	      if (ayear == "0") {
            set_jindo_sisu_jd("", Conn1, Conn2);
            return;
         }
			// The subject list is comma-separated and keyed by ayear. For ayear "1" or "2" the
			// loop list is replaced by a fixed seven, but set_jindo_sisu below still receives the
			// raw ini string.
			string selected_subj = inicls.IniControl.getIni(".\\orid.ini", "subj", ayear);
			string[] subjlist = selected_subj.Split(',');
			if (ayear == "1" || ayear == "2")
				subjlist = new string[] {"국", "수", "바", "슬", "즐", "창", "통"};

         // Opens its own connection to year_table.mdb and closes it at the end; Conn1 and Conn2
         // stay the caller's to close.
         OleDbConnection Conny = new OleDbConnection("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=year_table.mdb");
         Conny.Open();

         // The boundary comes from the time_table row whose u1 is '2'; every select below splits
         // the year on this value.
         OleDbCommand cmd = new OleDbCommand("Select st2 From time_table Where u1 = '2' ", Conny);
         OleDbDataReader dr = cmd.ExecuteReader();
         dr.Read();
         string st2 = dr[0].ToString();
         dr.Close();

			// Padding runs before any update so that a row exists for every slot number k written
			// below.
			set_jindo_sisu(Conny, st2, selected_subj, Conn1, Conn2, apply_tong);

         int k = 1;
         if (edit_sj) {
            foreach (string subj in subjlist) {
               // Blanks every row first, so rows beyond the slot count end up empty. For example,
               // with 40 rows and 35 slots, rows 36 to 40 keep an empty sgno and aweekt.
               cmd = new OleDbCommand("update " + subj + " set sgno ='', aweekt = ''", Conn1);
               cmd.ExecuteNonQuery();

               // The "국@" entry gathers the slots of four subject codes into one sequence and
               // writes them into the table 국.
               if (subj == "국@") {
                  cmd = new OleDbCommand("Select anow, aweekt From year_table Where " +
                     "(asubj in ('국', '듣', '읽', '쓰')) and " +
                     "(ano < " + st2 + ") and " +
                     "(ailsu in ('1', '5')) " +
                     "order by ano ", Conny);
                  dr = cmd.ExecuteReader();
                  k = 1;
                  while (dr.Read()) {
                     // Rows are matched by sno = k, so slot k only lands if sno values run 1, 2, 3
                     // without gaps; a missing sno makes that update touch no row.
                     cmd = new OleDbCommand("update 국 set sgno ='" + dr[0].ToString() + "', aweekt = '" + dr[1].ToString() + "' where sno = " + k, Conn1);
                     cmd.ExecuteNonQuery();
                     k++;
                  }
                  dr.Close();
               }
               else if (subj == "창") {
                  // 창 draws its slots from six subject codes merged into one ano-ordered list.
                  cmd = new OleDbCommand("Select anow, aweekt From year_table Where " +
                     "(asubj in ('창', '자', '동', '봉', '진', '안')) and " +
                     "(ano < " + st2 + ") and " +
                     "(ailsu in ('1', '5')) " +
                     "order by ano ", Conny);
                  dr = cmd.ExecuteReader();
                  k = 1;
                  while (dr.Read()) {
                     cmd = new OleDbCommand("update " + subj + " set sgno ='" + dr[0].ToString() + "', aweekt = '" + dr[1].ToString() + "' where sno = " + k, Conn1);
                     cmd.ExecuteNonQuery();
                     k++;
                  }
                  dr.Close();
               }
               else if (subj == "통") {
                  // 통 draws its slots from its own code plus 바, 슬 and 즐.
                  cmd = new OleDbCommand("Select anow, aweekt From year_table Where " +
                     "(asubj in ('통', '바', '슬', '즐')) and " +
                     "(ano < " + st2 + ") and " +
                     "(ailsu in ('1', '5')) " +
                     "order by ano ", Conny);
                  dr = cmd.ExecuteReader();
                  k = 1;
                  while (dr.Read()) {
                     cmd = new OleDbCommand("update 통 set sgno ='" + dr[0].ToString() + "', aweekt = '" + dr[1].ToString() + "' where sno = " + k, Conn1);
                     cmd.ExecuteNonQuery();
                     k++;
                  }
                  dr.Close();
               }
               else {
                  // Any other subject takes only slots whose asubj equals its own name, limited to
                  // ailsu '1' or '5' as in every subject branch.
                  cmd = new OleDbCommand("Select anow, aweekt From year_table Where " +
                     "(asubj = '" + subj + "') and " +
                     "(ano < " + st2 + ") and " +
                     "(ailsu in ('1', '5')) " +
                     "order by ano ", Conny);
                  dr = cmd.ExecuteReader();
                  k = 1;
                  while (dr.Read()) {
                     cmd = new OleDbCommand("update " + subj + " set sgno ='" + dr[0].ToString() + "', aweekt = '" + dr[1].ToString() + "' where sno = " + k, Conn1);
                     cmd.ExecuteNonQuery();
                     k++;
                  }
                  dr.Close();
               }
            }

         }

         // 행 takes the ailsu '4' slots. It is not blanked here, so rows past the number of such
         // slots keep what they held before.
         if (edit_row) {
            cmd = new OleDbCommand("Select anow, aweekt From year_table Where " +
               "(ano < " + st2 + ") and (ailsu = '4') " +
               "order by ano ", Conny);
            dr = cmd.ExecuteReader();
            k = 1;
            while (dr.Read()) {
               cmd = new OleDbCommand("update 행 set sgno ='" + dr[0].ToString() + "', aweekt = '" + dr[1].ToString() + "' where sno = " + k, Conn1);
               cmd.ExecuteNonQuery();
               k++;
            }
            dr.Close();
         }

         // Same pass as above for the second half: Conn2 receives slots with ano >= st2.
         if (edit_sj) {
            foreach (string subj in subjlist) {
               cmd = new OleDbCommand("update " + subj + " set sgno ='', aweekt = ''", Conn2);
               cmd.ExecuteNonQuery();

               if (subj == "국@") {
                  cmd = new OleDbCommand("Select anow, aweekt From year_table Where " +
                     "(asubj in ('국', '듣', '읽', '쓰')) and " +
                     "(ano >= " + st2 + ") and " +
                     "(ailsu in ('1', '5')) " +
                     "order by ano ", Conny);
                  dr = cmd.ExecuteReader();
                  k = 1;
                  while (dr.Read()) {
                     cmd = new OleDbCommand("update 국 set sgno ='" + dr[0].ToString() + "', aweekt = '" + dr[1].ToString() + "' where sno = " + k, Conn2);
                     cmd.ExecuteNonQuery();
                     k++;
                  }
                  dr.Close();
               }
               else if (subj == "창") {
                  cmd = new OleDbCommand("Select anow, aweekt From year_table Where " +
                     "(asubj in ('창', '자', '동', '봉', '진', '안')) and " +
                     "(ano >= " + st2 + ") and " +
                     "(ailsu in ('1', '5')) " +
                     "order by ano ", Conny);
                  dr = cmd.ExecuteReader();
                  k = 1;
                  while (dr.Read()) {
                     cmd = new OleDbCommand("update " + subj + " set sgno ='" + dr[0].ToString() + "', aweekt = '" + dr[1].ToString() + "' where sno = " + k, Conn2);
                     cmd.ExecuteNonQuery();
                     k++;
                  }
                  dr.Close();
               }
               else if (subj == "통") {
                  cmd = new OleDbCommand("Select anow, aweekt From year_table Where " +
                     "(asubj in ('통', '바', '슬', '즐')) and " +
                     "(ano >= " + st2 + ") and " +
                     "(ailsu in ('1', '5')) " +
                     "order by ano ", Conny);
                  dr = cmd.ExecuteReader();
                  k = 1;
                  while (dr.Read()) {
                     cmd = new OleDbCommand("update 통 set sgno ='" + dr[0].ToString() + "', aweekt = '" + dr[1].ToString() + "' where sno = " + k, Conn2);
                     cmd.ExecuteNonQuery();
                     k++;
                  }
                                    dr.Close();
               }
               else {
                  cmd = new OleDbCommand("Select anow, aweekt From year_table Where " +
                     "(asubj = '" + subj + "') and " +
                     "(ano >= " + st2 + ") and " +
                     "(ailsu in ('1', '5')) " +
                     "order by ano ", Conny);
                  dr = cmd.ExecuteReader();
                  k = 1;
                  while (dr.Read()) {
                     cmd = new OleDbCommand("update " + subj + " set sgno ='" + dr[0].ToString() + "', aweekt = '" + dr[1].ToString() + "' where sno = " + k, Conn2);
                     cmd.ExecuteNonQuery();
                     k++;
                  }
                  dr.Close();
               }
            }

         }

         // 행 in Conn2 receives the second-half ailsu '4' slots, row k getting the k-th one.
         if (edit_row) {
            cmd = new OleDbCommand("Select anow, aweekt From year_table Where " +
               "(ano >= " + st2 + ") and (ailsu in ('4')) " +
               "order by ano ", Conny);
            dr = cmd.ExecuteReader();
            k = 1;
            while (dr.Read()) {
               cmd = new OleDbCommand("update 행 set sgno ='" + dr[0].ToString() + "', aweekt = '" + dr[1].ToString() + "' where sno = " + k, Conn2);
               cmd.ExecuteNonQuery();
               k++;
            }
            dr.Close();
         }


         dr.Close();
         Conny.Close();
      }

		//차시번호 입력하기
		private void set_jindo_sisu(OleDbConnection Conn, string st2, string selected_subj, OleDbConnection Conn1, OleDbConnection Conn2, bool apply_tong) {
         // Pads both databases for every subject named in the ini string. 통, 바, 슬 and 즐 are not
         // padded one by one; they only set bo_tong, and the filler below handles them together.
         bool bo_tong = false;
         string[] subjList = selected_subj.Split(',');
         foreach (string subj in subjList) {
            // "국@" is padded against the merged count of four subject codes, once per half.
            if (subj == "국@") {
               set_jindo_sisu_guk(Conn, st2, "1", subj, Conn1);
               set_jindo_sisu_guk(Conn, st2, "2", subj, Conn2);
            }
            else if (subj == "통") {
               bo_tong = true;
            }
            else if (subj == "바" || subj == "슬" || subj == "즐")
               bo_tong = true;
			   else {
               // Every other subject is padded against its own slot count, hakgi "1" on Conn1 and
               // "2" on Conn2.
               set_jindo_sisu_other(Conn, st2, "1", subj, Conn1);
               set_jindo_sisu_other(Conn, st2, "2", subj, Conn2);
			   }
         }

			// The filler runs only when at least one combined subject was listed and the caller
			// asked for it. Both operands are plain bools, so & gives the same result as &&.
			if (bo_tong & apply_tong) {
				string[] tonghapsubjlist = new string[] {"바", "슬", "즐"};
				string[] tongsubjlist = new string[] {"바", "슬", "즐", "통"};
				dravalio.schoolmaster.apply_changche_jindo_fill.TonghapSubjectFiller filler = new dravalio.schoolmaster.apply_changche_jindo_fill.TonghapSubjectFiller();
				// Passes the year_table connection and both subject databases with the fixed
				// subject lists; the 0 and true arguments are forwarded as they are.
				filler.set_tonghapsubj_yeartime_jindo(Conn, Conn1, Conn2, 0, true, tonghapsubjlist, tongsubjlist);
			}
		}

      /// <summary>
      /// Adds placeholder rows until the table has as many rows as the half has slots. For example,
      /// 30 slots and 27 rows insert sno 28, 29 and 30. New sno values continue from the row count,
      /// not from the highest existing sno.
      /// </summary>
      private void set_jindo_sisu_other(OleDbConnection Conn, string st2, string hakgi, string selected_subj, OleDbConnection Conn1) {
         string hakgi_condi = "";
         // hakgi "1" selects the first half; any other value selects ano >= st2.
         if (hakgi == "1")
            hakgi_condi = "ano < " + st2;
         else
            hakgi_condi = "ano >= " + st2;

         string sql = "Select count(ano) From year_table Where " +
           "(asubj = '" + selected_subj + "') " +
         " and (" + hakgi_condi + ") " +
           "and (ailsu in('1', '5'))";
         // Counts only ailsu '1' and '5' slots, the same filter set_jucha_jindo uses when filling.
         int count = Convert.ToInt32(new OleDbCommand(sql, Conn).ExecuteScalar());

         sql = "Select count(sno) From " + selected_subj;
         int count1 = Convert.ToInt32(new OleDbCommand(sql, Conn1).ExecuteScalar());

         // When the table already has as many rows as slots, or more, nothing is inserted or
         // removed.
         if (count1 < count) {
            int startsno = count1 + 1;
            int cnt = count - count1;

            for (int i = 0; i < cnt; i++) {
               sql = "insert into " + selected_subj + "(sno, sdan, ssub, scs, sct) values(" + startsno + ", '학기말 총정리', '한 학기 동안 배운 내용 총정리하기', '1', '1')";
               // Rows added to 창 also set sgs, which the other subject tables do not get here.
               if (selected_subj == "창") {
                  sql = "insert into " + selected_subj + "(sno, sdan, ssub, scs, sct, sgs) values(" + startsno + ", '학기말 총정리', '한 학기 동안 배운 내용 총정리하기', '1', '1', '자율활동')";
               }
               OleDbCommand cmd = new OleDbCommand(sql, Conn1);
               cmd.ExecuteNonQuery();

               startsno++;
            }
         }
      }

      /// <summary>
      /// Same padding as set_jindo_sisu_other, but the slot count merges four subject codes. The
      /// count and the inserts both use the table named by selected_subj, and every new row gets a
      /// fixed ayoung value.
      /// </summary>
      private void set_jindo_sisu_guk(OleDbConnection Conn, string st2, string hakgi, string selected_subj, OleDbConnection Conn1) {
         string hakgi_condi = "";
         if (hakgi == "1")
            hakgi_condi = "ano < " + st2;
         else
            hakgi_condi = "ano >= " + st2;

         // Uses the same four codes, half split and ailsu filter as the "국@" fill in
         // set_jucha_jindo, so the padded count matches the rows filled there.
         int count = Convert.ToInt32(new OleDbCommand("Select count(ano) From year_table Where " +
            " (asubj in('국', '듣', '읽', '쓰')) " +
            " and (" + hakgi_condi + ") " +
            " and (ailsu in('1', '5'))", Conn).ExecuteScalar());

         int count1 = Convert.ToInt32(new OleDbCommand("Select count(sno) From " + selected_subj, Conn1).ExecuteScalar());

         if (count1 < count) {
            int startsno = count1 + 1;
            int cnt = count - count1;

            for (int i = 0; i < cnt; i++) {
               new OleDbCommand("insert into " + selected_subj + "(sno, ayoung, sdan, ssub, scs, sct) values(" + startsno + ", '읽기', '학기말 총정리', '한 학기 동안 배운 내용 총정리하기', '1', '1')", Conn1).ExecuteNonQuery();

               startsno++;
            }
         }
      }

      /// <summary>
      /// Pads a subject table and the shared 통 table in parallel, one row each per missing slot.
      /// The 통 rows carry the subject code in ayoung, so they can be told apart.
      /// </summary>
      private void set_jindo_sisu_tong(OleDbConnection Conn, string st2, string hakgi, string selected_subj, OleDbConnection Conn1) {
         string hakgi_condi = "";
         if (hakgi == "1")
            hakgi_condi = "ano < " + st2;
         else
            hakgi_condi = "ano >= " + st2;

         int count = Convert.ToInt32(new OleDbCommand("Select count(ano) From year_table Where " +
            " (asubj = '" + selected_subj + "')" +
            " and (" + hakgi_condi + ") " +
            " and (ailsu in('1', '5'))", Conn).ExecuteScalar());

         int count1 = Convert.ToInt32(new OleDbCommand("Select count(sno) From " + selected_subj, Conn1).ExecuteScalar());
         // 통 rows are numbered after 통's own row count, independent of the subject table; with 통
         // at 50 rows and 3 missing, the new 통 rows get sno 51 to 53.
         int count2 = Convert.ToInt32(new OleDbCommand("Select count(sno) From 통", Conn1).ExecuteScalar());

         if (count1 < count) {
            int startsno = count1 + 1;
            int startsno2 = count2 + 1;
            int cnt = count - count1;

            for (int i = 0; i < cnt; i++) {
               new OleDbCommand("insert into " + selected_subj + "(sno, sdan, ssub, scs, sct) values(" + startsno + ", '학기말 총정리', '한 학기 동안 배운 내용 총정리하기', '1', '1')", Conn1).ExecuteNonQuery();
					new OleDbCommand("insert into 통 (sno, ayoung, sdan, ssub, scs, sct) values(" + startsno2 + ", '" + selected_subj + "', '학기말 총정리', '한 학기 동안 배운 내용 총정리하기', '1', '1')", Conn1).ExecuteNonQuery();

               startsno++;
               startsno2++;
            }
         }
      }




      /// <summary>
      /// Returns early when aname in usd.ini equals the fixed value tested here; otherwise it runs
      /// the per-class sync with st2 left for the callee to read.
      /// </summary>
      public void set_jindo_sisu_jd() {
         if (inicls.IniControl.getIni(".\\usd.ini", "login", "aname") == "교육과정담당자")
            return;

			set_jindo_sisu_jd("");
      }

      /// <summary>
      /// Builds one key per jundam row, then syncs every key in both halves. It opens and closes
      /// sj1.mdb, sj2.mdb and year_table.mdb itself.
      /// </summary>
      public void set_jindo_sisu_jd(string st2) {
         List<string> subjlist = new List<string>(20);

         OleDbConnection Connj = new OleDbConnection("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=jundam.mdb");
         Connj.Open();
         OleDbCommand cmd = new OleDbCommand("Select jsubj, jyear, jban From jundam", Connj);
         OleDbDataReader dr = cmd.ExecuteReader();
         while (dr.Read()) {
            // Key format is jsubj-jyear-jban; for example jsubj "국어", jyear "3" and jban "2" give
            // "국어-3-2", which the five-argument overload splits on '-'.
            subjlist.Add(dr[0] + "-" + dr[1].ToString() + "-" + dr[2].ToString());
         }
         dr.Close();
         Connj.Close();

         OleDbConnection Conn1 = new OleDbConnection("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=sj1.mdb");
         Conn1.Open();
         OleDbConnection Conn2 = new OleDbConnection("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=sj2.mdb");
         Conn2.Open();

         OleDbConnection Conny = new OleDbConnection("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=year_table.mdb");
         Conny.Open();

         foreach (string item in subjlist) {
            set_jindo_sisu_jd(Conny, st2, "1", item, Conn1);
            set_jindo_sisu_jd(Conny, st2, "2", item, Conn2);
         }

         Conn1.Close();
         Conn2.Close();
         Conny.Close();
      }

      /// <summary>
      /// Same as the overload above, but writes through the caller's Conn1 and Conn2 and leaves
      /// them open; only jundam.mdb and year_table.mdb are opened and closed here.
      /// </summary>
      public void set_jindo_sisu_jd(string st2, OleDbConnection Conn1, OleDbConnection Conn2) {
         List<string> subjlist = new List<string>(20);

         OleDbConnection Connj = new OleDbConnection("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=jundam.mdb");
         Connj.Open();
         OleDbCommand cmd = new OleDbCommand("Select jsubj, jyear, jban From jundam", Connj);
         OleDbDataReader dr = cmd.ExecuteReader();
         while (dr.Read()) {
            subjlist.Add(dr[0] + "-" + dr[1].ToString() + "-" + dr[2].ToString());
         }
         dr.Close();
         Connj.Close();

         OleDbConnection Conny = new OleDbConnection("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=year_table.mdb");
         Conny.Open();

         foreach (string item in subjlist) {
            set_jindo_sisu_jd(Conny, st2, "1", item, Conn1);
            set_jindo_sisu_jd(Conny, st2, "2", item, Conn2);
         }

         Conny.Close();
      }

      /// <summary>
      /// Syncs one half for every key. hakgi "2" opens sj2.mdb and any other value opens sj1.mdb,
      /// which matches how the per-key method reads hakgi.
      /// </summary>
      public void set_jindo_sisu_jd(string st2, string hakgi) {
         string sjdbname = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=sj1.mdb";
         if (hakgi == "2")
            sjdbname = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=sj2.mdb";

         OleDbConnection Connsj = new OleDbConnection(sjdbname);
         Connsj.Open();
         OleDbConnection Conny = new OleDbConnection("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=year_table.mdb");
         Conny.Open();

         set_jindo_sisu_jd(Conny, st2, hakgi, Connsj);

         Connsj.Close();
         Conny.Close();
      }

      /// <summary>
      /// Reads the jundam keys again on each call and syncs each one into Conn1 for the given half;
      /// Conny must already be open.
      /// </summary>
      public void set_jindo_sisu_jd(OleDbConnection Conny, string st2, string hakgi, OleDbConnection Conn1) {
         List<string> subjlist = new List<string>(20);

         OleDbConnection Connj = new OleDbConnection("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=jundam.mdb");
         Connj.Open();
         OleDbCommand cmd = new OleDbCommand("Select jsubj, jyear, jban From jundam", Connj);
         OleDbDataReader dr = cmd.ExecuteReader();
         while (dr.Read()) {
            subjlist.Add(dr[0] + "-" + dr[1].ToString() + "-" + dr[2].ToString());
         }
         dr.Close();
         Connj.Close();

         foreach (string subj in subjlist) {
            set_jindo_sisu_jd(Conny, st2, hakgi, subj, Conn1);
         }
      }

      /// <summary>
      /// Per-class sync for one key and one half. Rows marked with sp_i keep their slot, the
      /// remaining slots go to the other rows in sno order, the table is padded when short, and
      /// finally sno is renumbered by slot.
      /// </summary>
      public void set_jindo_sisu_jd(OleDbConnection Conny, string st2, string hakgi, string selected_subj, OleDbConnection Conn1) {
         // An empty st2 is read from time_table on every call; the value is local, so callers that
         // loop with "" query it once per key.
         if (st2 == "") {
            OleDbCommand cmd = new OleDbCommand("Select st2 From time_table Where u1 = '2' ", Conny);
            OleDbDataReader dr0 = cmd.ExecuteReader();
            dr0.Read();
            st2 = dr0[0].ToString();
            dr0.Close();
         }

         string[] item = selected_subj.Split('-');
         // Only the first character of jsubj is used. For key "국어-3-2", condi_subj is "국-32" and
         // clm is "3국_2", the table written below.
         string condi_subj = item[0][0].ToString() + "-" + item[1] + item[2];
         string clm = item[1] + item[0][0].ToString() + "_" + item[2];

         string hakgi_condi = "";
         if (hakgi == "1")
            hakgi_condi = "ano < " + st2;
         else
            hakgi_condi = "ano >= " + st2;

         List<string> anow = new List<string>();
         List<string> aweekt = new List<string>();
         // LIKE with % on both sides matches the key anywhere inside asubj. This path also takes
         // ailsu '4' slots, which the subject-level fill keeps for 행.
         string sql = "Select anow, aweekt From year_table Where " +
            "(asubj like '%" + condi_subj + "%') " +
            "and (" + hakgi_condi + ") " +
            "and (ailsu in('1', '5', '4')) ";
         OleDbCommand cmd2 = new OleDbCommand(sql + "order by ano", Conny);
         OleDbDataReader dr = cmd2.ExecuteReader();
         while (dr.Read()) {
            anow.Add(dr[0].ToString());
            aweekt.Add(dr[1].ToString());
         }
         dr.Close();

         List<string> sgnoTarget = new List<string>();
         List<string> sgnoTarget_aweekt = new List<string>();

			List<string> pinned_sgno = new List<string>();
			List<string> pinned_aweekt = new List<string>();
			List<string> pinned_sno2 = new List<string>();

         // A row is pinned when it has both a slot (sgno) and a non-empty sp_i; its slot, row id
         // sno2 and week are remembered so they survive the reset below.
         cmd2 = new OleDbCommand("Select sgno, sno2, sp_i, aweekt From " + clm + " order by sno", Conn1);
         dr = cmd2.ExecuteReader();
         while (dr.Read()) {
            string sgno = dr[0].ToString();
            if (sgno != "") {
               if (dr[2].ToString() != "") {
                  pinned_sgno.Add(sgno);
						pinned_sno2.Add(dr[1].ToString());
						pinned_aweekt.Add(dr[3].ToString());
               }
            }
         }
         dr.Close();
         // Slots already held by a pinned row are left out of the list to hand out, so no slot is
         // given to two rows.
         for (int i = 0; i < anow.Count; i++) {
            string a = anow[i];
            if (!pinned_sgno.Contains(a)) {
               sgnoTarget.Add(a);
               sgnoTarget_aweekt.Add(aweekt[i]);
            }
         }

         // Clears every row, pinned ones included; pinned values are written back further down.
         new OleDbCommand("update " + clm + " set sgno = '', aweekt = ''", Conn1).ExecuteNonQuery();
         int anow_cnt = anow.Count;
         int sj_cnt = Convert.ToInt32(new OleDbCommand("Select count(sno) From " + clm, Conn1).ExecuteScalar());
         // Padding uses all slots, not only the free ones. When both counts are zero, one
         // placeholder row is still inserted so the table is never left empty.
         if (sj_cnt < anow_cnt) {
            int startsno = sj_cnt + 1;
            int cnt = anow_cnt - sj_cnt;

            for (int i = 0; i < cnt; i++) {
               new OleDbCommand("insert into " + clm + "(sno, sdan, ssub, scs, sct) values(" + startsno + ", '학기말 총정리', '한 학기 동안 배운 내용 총정리하기', '1', '1')", Conn1).ExecuteNonQuery();
               startsno++;
            }
         } else if (sj_cnt == 0 && anow_cnt == 0) {
            new OleDbCommand("insert into " + clm + "(sno, sdan, ssub, scs, sct) values(1, '학기말 총정리', '한 학기 동안 배운 내용 총정리하기', '1', '1')", Conn1).ExecuteNonQuery();
         }

         int sgnoTarget_cnt = sgnoTarget.Count;
         int tmp_cnt = 0;
         if (sgnoTarget_cnt > 0) {
            // Free slots are handed to non-pinned rows in sno order, matched by sno2 rather than
            // sno, and the loop stops once every free slot is placed. For example, 3 free slots
            // and 5 free rows leave the last 2 rows empty.
            cmd2 = new OleDbCommand("Select sno2 From " + clm + " order by sno", Conn1);
            dr = cmd2.ExecuteReader();
            while (dr.Read()) {
               string sno2 = dr[0].ToString();
               if (!pinned_sno2.Contains(sno2)) {
                  if (tmp_cnt >= sgnoTarget_cnt)
                     break;
                  new OleDbCommand("update " + clm + " set sgno = '" + sgnoTarget[tmp_cnt] + "', aweekt = '" + sgnoTarget_aweekt[tmp_cnt] + "' where sno2 = " + sno2, Conn1).ExecuteNonQuery();
						tmp_cnt++;
               }
            }
            dr.Close();
         }
			// Pinned rows get their remembered slot and week back after the free assignment, which
			// never touched them.
			for (int i = 0; i < pinned_sno2.Count; i++) {
				new OleDbCommand("update " + clm + " set sgno = '" + pinned_sgno[i] + "', aweekt = '" + pinned_aweekt[i] + "' where sno2 = " + pinned_sno2[i], Conn1).ExecuteNonQuery();
			}


         //재정렬
         int num = 8000;
         // Renumbers sno by slot. Keys are sgno values padded to four characters; rows with an
         // empty sgno get keys 8001, 8002 and so on in their old sno order, so they follow any
         // slot key that sorts below "8001". When a key repeats, only its first row is kept and
         // the later row is not renumbered.
         SortedDictionary<string, string> sgno_sno2 = new SortedDictionary<string, string>();
         cmd2 = new OleDbCommand("Select sgno, sno2 From " + clm + " order by sno", Conn1);
         dr = cmd2.ExecuteReader();
         while (dr.Read()) {
            string a = conv_4sgno(dr[0].ToString(), ref num);
            if (!sgno_sno2.ContainsKey(a))
               sgno_sno2.Add(a, dr[1].ToString());
         }
         dr.Close();

         // sno becomes 1, 2, 3 and so on in key order. For example, keys "0105", "1203" and "8001"
         // give sno 1, 2 and 3.
         num = 1;
         foreach (KeyValuePair<string, string> pair in sgno_sno2) {
            new OleDbCommand("update " + clm + " set sno = " + num + " where sno2 = " + pair.Value, Conn1).ExecuteNonQuery();
            num++;
         }
      }

      /// <summary>
      /// Maps an sgno to a sort key. An empty sgno advances num and returns it, a three-character
      /// value gets a leading "0" ("105" becomes "0105"), and any other length is returned
      /// unchanged.
      /// </summary>
      private string conv_4sgno(string a, ref int num) {
         if (a == "") {
            num = num + 1;
            return num.ToString();
         }
         else {
            if (a.Length == 3)
               return "0" + a;
            else
               return a;
         }
      }

      /// <summary>
      /// Reverses conv_4sgno's keys: a key starting with 8 or 9 gives "", a leading 0 is dropped
      /// ("0105" becomes "105"), and anything else is returned as is. The input must be non-empty,
      /// since its first character is read.
      /// </summary>
      private string conv_3sgno(string a) {
         string b = a[0].ToString();
         if (b == "8" || b == "9")
            return "";
         else {
            if (b == "0")
               return a.Substring(1);
            else
               return a;
         }
      }

      /// <summary>
      /// Opens year_table.mdb, sj1.mdb and sj2.mdb, runs the connection-based overload, then closes
      /// all three.
      /// </summary>
      public void set_jucha_jindo_new() {
         string yrdbname = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=year_table.mdb";
         string sjdbname = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=sj1.mdb";
         string sjdbname2 = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=sj2.mdb";

         OleDbConnection Conny = new OleDbConnection(yrdbname);
         Conny.Open();
         OleDbConnection Conn1 = new OleDbConnection(sjdbname);
         Conn1.Open();
         OleDbConnection Conn2 = new OleDbConnection(sjdbname2);
         Conn2.Open();

         set_jucha_jindo_new(Conny, Conn1, Conn2);

         Conny.Close();
         Conn1.Close();
         Conn2.Close();
      }

      /// <summary>
      /// Newer sync that respects fixed rows. Slots are first marked 'g' from subject rows flagged
      /// 'g' and 'j' from tongnae entries. Each subject's remaining slots then go to rows with
      /// empty sp_i and sjg, in both halves, and each table's sno is renumbered by sgno.
      /// </summary>
      public void set_jucha_jindo_new(OleDbConnection Conny, OleDbConnection Conn1, OleDbConnection Conn2) {
         string ayear = inicls.IniControl.getIni(".\\usd.ini", "login", "ayear");
         if (ayear == "0") {
            // For ayear "0" both halves go through the per-class path; the empty st2 makes it read
            // the boundary itself.
            set_jindo_sisu_jd(Conny, "", "1", Conn1);
            set_jindo_sisu_jd(Conny, "", "2", Conn2);
            return;
         }

         string selected_subj = inicls.IniControl.getIni(".\\orid.ini", "subj", ayear);
         string[] subjlist = selected_subj.Split(',');
         if (ayear == "1" || ayear == "2")
            subjlist = new string[] { "국", "수", "바", "슬", "즐", "창", "통" };

         OleDbCommand cmd = new OleDbCommand("Select st2 From time_table Where u1 = '2' ", Conny);
         OleDbDataReader dr = cmd.ExecuteReader();
         dr.Read();
         string st2 = dr[0].ToString();
         dr.Close();


			// Pads first, with apply_tong fixed true, so the combined subjects are always handed
			// to TonghapSubjectFiller here when listed.
			set_jindo_sisu(Conny, st2, selected_subj, Conn1, Conn2, true);

         // Every sjg is reset to '' rather than left null, so the marking calls below run with
         // pre_clear false and the later sjg <> 'g' tests keep all unmarked slots.
         string sql = "update year_table set sjg =''";
         new OleDbCommand(sql, Conny).ExecuteNonQuery();
         // Marks fixed rows from both databases; no_haejae true drops a row's 'g' flag when its
         // slot cannot be marked.
         set_gojungsj_to_yeartable_sjg(subjlist, true, false, Conny, Conn1);
         set_gojungsj_to_yeartable_sjg(subjlist, true, false, Conny, Conn2);
         // tongnae entries whose slot is taken get moved to the nearest free slot, or removed when
         // none is found.
         set_jujaetong_to_yeartable_sjg(false, Conny, Conn1);
         set_jujaetong_to_yeartable_sjg(false, Conny, Conn2);

         foreach (string subj in subjlist) {
            List<string> anow = new List<string>(300);
            List<string> aweekt = new List<string>(300);
            // Only slots left unmarked by the two steps above are handed out; 통 and 창 use the same
            // merged subject codes as the older fill.
            sql = "Select anow, aweekt From year_table where ano < " + st2 + " and ailsu in ('1', '5') and asubj = '" + subj + "' and sjg <> 'g' and sjg <> 'j' order by ano";
            if (subj == "통")
               sql = "Select anow, aweekt From year_table where ano < " + st2 + " and ailsu in ('1', '5') and asubj in ('즐', '슬', '바', '통') and sjg <> 'g' and sjg <> 'j' order by ano";
				else if (subj == "창")
					sql = "Select anow, aweekt From year_table where ano < " + st2 + " and ailsu in ('1', '5') and asubj in ('창', '자', '동', '봉', '진', '안') and sjg <> 'g' and sjg <> 'j' order by ano";
            cmd = new OleDbCommand(sql, Conny);
            dr = cmd.ExecuteReader();
            while (dr.Read()) {
               anow.Add(dr[0].ToString());
               aweekt.Add(dr[1].ToString());
            }
            dr.Close();

            int start = 0;
            sql = "Select sno2, sp_i, sjg From " + subj + " order by sno";
            cmd = new OleDbCommand(sql, Conn1);
            dr = cmd.ExecuteReader();
            while (dr.Read()) {
               // Rows with any sp_i or sjg keep their current slot. DBNull.ToString() returns "",
               // so a null sp_i, as set when a tongnae entry is deleted, counts as free.
               if (dr[1].ToString() == "" && dr[2].ToString() == "") {
                  if (start < anow.Count) {
                     new OleDbCommand("update " + subj + " set sgno = '" + anow[start] + "', aweekt = '" + aweekt[start] + "' where sno2 = " + dr[0].ToString(), Conn1).ExecuteNonQuery();
                     start++;
                  } else {
                     new OleDbCommand("update " + subj + " set sgno = '', aweekt = '' where sno2 = " + dr[0].ToString(), Conn1).ExecuteNonQuery();
                  }
               }
            }
            dr.Close();

            // The lists are reused for the second half, which goes into Conn2.
            anow.Clear();
            aweekt.Clear();
            sql = "Select anow, aweekt From year_table where ano >= " + st2 + " and ailsu in ('1', '5') and asubj = '" + subj + "' and sjg <> 'g' and sjg <> 'j' order by ano";
            if (subj == "통")
               sql = "Select anow, aweekt From year_table where ano >= " + st2 + " and ailsu in ('1', '5') and asubj in ('즐', '슬', '바', '통') and sjg <> 'g' and sjg <> 'j' order by ano";
				else if (subj == "창")
					sql = "Select anow, aweekt From year_table where ano >= " + st2 + " and ailsu in ('1', '5') and asubj in ('창', '자', '동', '봉', '진', '안') and sjg <> 'g' and sjg <> 'j' order by ano";
            cmd = new OleDbCommand(sql, Conny);
            dr = cmd.ExecuteReader();
            while (dr.Read()) {
               anow.Add(dr[0].ToString());
               aweekt.Add(dr[1].ToString());
            }
            dr.Close();

            start = 0;
            sql = "Select sno2, sp_i, sjg From " + subj + " order by sno";
            cmd = new OleDbCommand(sql, Conn2);
            dr = cmd.ExecuteReader();
            while (dr.Read()) {
               if (dr[1].ToString() == "" && dr[2].ToString() == "") {
                  if (start < anow.Count) {
                     new OleDbCommand("update " + subj + " set sgno = '" + anow[start] + "', aweekt = '" + aweekt[start] + "' where sno2 = " + dr[0].ToString(), Conn2).ExecuteNonQuery();
                     start++;
                  } else {
                     new OleDbCommand("update " + subj + " set sgno = '', aweekt = '' where sno2 = " + dr[0].ToString(), Conn2).ExecuteNonQuery();
                  }
               }
            }
            dr.Close();

            // Renumbers sno in both databases after both halves are written.
            sj_arrange_sno_by_sgno2(subj, Conn1);
            sj_arrange_sno_by_sgno2(subj, Conn2);
         }
      }

      /// <summary>
      /// Gives sno 1, 2, 3 and so on to rows with a non-empty sgno, in the order the database sorts
      /// sgno. Rows with an empty sgno are not updated and keep their previous sno.
      /// </summary>
      private void sj_arrange_sno_by_sgno2(string subj, OleDbConnection Connsj) {
         List<string> sno2list = new List<string>();
         OleDbCommand cmd = new OleDbCommand("Select sgno, sno2 From " + subj + " order by sgno", Connsj);
         OleDbDataReader dr = cmd.ExecuteReader();
         while (dr.Read()) {
            if (dr[0].ToString() != "")
               sno2list.Add(dr[1].ToString());
         }
         dr.Close();
         int no = 1;
         for (int i = 0; i < sno2list.Count; i++) {
            new OleDbCommand("update " + subj + " set sno = " + no + " where sno2 = " + sno2list[i], Connsj).ExecuteNonQuery();
            no++;
         }
      }

      /// <summary>
      /// Pads to four characters by adding a single "0" to anything that is not already four long:
      /// "123" becomes "0123" and "12" becomes "012".
      /// </summary>
      private string conv_4num_sgno(string a) {
         if (a.Length == 4)
            return a;
         else
            return "0" + a;
      }

      /// <summary>
      /// For each row flagged 'g', marks the year_table slot with the same anow. Only slots not yet
      /// 'g' are updated, so when two rows claim one slot the second update hits nothing; with
      /// no_haejae that second row loses its 'g' flag.
      /// </summary>
      private void set_gojungsj_to_yeartable_sjg(string[] subjlist, bool no_haejae, bool pre_clear, OleDbConnection Conny, OleDbConnection Connsj) {
         if (pre_clear)
            new OleDbCommand("update year_table set sjg ='' where sjg = 'g'", Conny).ExecuteNonQuery();

         foreach (string subj in subjlist) {
            string sql = "Select sgno, sno2 From " + subj + " Where sjg = 'g'";
            OleDbCommand cmd = new OleDbCommand(sql, Connsj);
            OleDbDataReader dr = cmd.ExecuteReader();
            while (dr.Read()) {
               string anow = dr[0].ToString();
               if (anow != "") {
                  // ExecuteNonQuery returns the number of rows changed; 0 means no unmarked ailsu
                  // '1' or '5' slot had that anow.
                  int cnt = new OleDbCommand("update year_table set sjg = 'g' where anow = '" + anow + "' and ailsu in ('1', '5') and sjg <> 'g'", Conny).ExecuteNonQuery();
                  if (cnt <= 0) {
                     if (no_haejae) {
                        new OleDbCommand("update " + subj + " set sjg = '' where sno2 = " + dr[1].ToString(), Connsj).ExecuteNonQuery();
                     }
                  }
               }
            }
            dr.Close();
         }
      }

      /// <summary>
      /// Marks 'j' on the slot of every tongnae entry that has a sgno. When that slot is already
      /// taken, the entry, its subject row and the new slot are moved to the nearest free slot of
      /// the same subject, then of any subject; when none exists, the entry is deleted and its link
      /// from the subject table is cleared.
      /// </summary>
      private void set_jujaetong_to_yeartable_sjg(bool pre_clear, OleDbConnection Conny, OleDbConnection Connsj) {
         if (pre_clear)
            new OleDbCommand("update year_table set sjg ='' where sjg = 'j'", Conny).ExecuteNonQuery();

         string sql = "Select sgno, subj, seno From tongnae";
         OleDbCommand cmd = new OleDbCommand(sql, Connsj);
         OleDbDataReader dr = cmd.ExecuteReader();
         while (dr.Read()) {
            string sgno = dr[0].ToString();
            string subj = dr[1].ToString();
            string seno = dr[2].ToString();
            if (sgno != "") {
               // A slot already marked 'g' or 'j' is not taken, so fixed rows processed earlier
               // win over tongnae entries.
               int cnt = new OleDbCommand("update year_table set sjg ='j' where anow = '" + sgno + "' and asubj = '" + subj + "' and ailsu in ('1', '5') and sjg <> 'j' and sjg <> 'g'", Conny).ExecuteNonQuery();
               if (cnt == 0) {
                  string found = search_another_yeartable_time(subj, sgno, Conny);
                  if (found == "") {
                     found = search_another_bin_yeartable_time(subj, sgno, Conny);
                  }
                  // The search result is anow_adate_aday_achasi_aweekt; fewer than five parts,
                  // including the empty result, means no free slot was found.
                  string[] item = found.Split('_');
						if (item.Length >= 5) {
							new OleDbCommand("update year_table set sjg = 'j' where anow = '" + item[0] + "'", Conny).ExecuteNonQuery();
							// Moves the tongnae entry to the new slot's number, date, day and
							// period.
							new OleDbCommand("update tongnae set sgno = " + item[0] + ", mmdd = '" + item[1] + "', yuil = '" + item[2] + "', gyosi = '" + item[3] + "' where seno = " + seno, Connsj).ExecuteNonQuery();
							// The linked subject row is found through sp_i equal to the tongnae
							// seno and gets the new slot and week.
							new OleDbCommand("update " + subj + " set sgno = '" + item[0] + "', aweekt = '" + item[4] + "' where sp_i = " + seno, Connsj).ExecuteNonQuery();
						}
						else {
							new OleDbCommand("delete from tongnae where seno = " + seno, Connsj).ExecuteNonQuery();
							// The subject row stays but loses its link, so the free-slot fill in
							// set_jucha_jindo_new treats it as free again.
							new OleDbCommand("update " + subj + " set sp_i = null where sp_i = " + seno, Connsj).ExecuteNonQuery();
						}
               }
            }
         }
         dr.Close();
      }

      /// <summary>
      /// Finds the nearest slot of the same subject with an empty sjg. It looks first after sgno in
      /// ano order, then before it in descending ano order, and returns
      /// "anow_adate_aday_achasi_aweekt" or "" when neither side has one.
      /// </summary>
      private string search_another_yeartable_time(string subj, string sgno, OleDbConnection Conny) {
         string found1 = "", found2 = "";
         string dt1 = "", dt2 = "";
         // anow is compared with sgno as text while the results are ordered by ano.
         string sql = "Select anow, sjg, adate, aday, achasi, aweekt From year_table where anow > '" + sgno + "' and asubj = '" + subj + "' and ailsu in ('1', '5') order by ano";
         OleDbCommand cmd = new OleDbCommand(sql, Conny);
         OleDbDataReader dr = cmd.ExecuteReader();
         while (dr.Read()) {
            if (dr[1].ToString() == "") {
               found1 = dr[0].ToString();
               dt1 = dr[2].ToString() + "_" + dr[3].ToString() + "_" + dr[4].ToString() + "_" + dr[5].ToString();
               break;
            }
         }
         dr.Close();

         sql = "Select anow, sjg, adate, aday, achasi, aweekt From year_table where anow < '" + sgno + "' and asubj = '" + subj + "' and ailsu in ('1', '5') order by ano desc";
         cmd = new OleDbCommand(sql, Conny);
         dr = cmd.ExecuteReader();
         while (dr.Read()) {
            if (dr[1].ToString() == "") {
               found2 = dr[0].ToString();
               dt2 = dr[2].ToString() + "_" + dr[3].ToString() + "_" + dr[4].ToString() + "_" + dr[5].ToString();
               break;
            }
         }
         dr.Close();

         if (found1 == "" && found2 == "")
            return "";
         else if (found1 == "" && found2 != "")
            return found2 + "_" + dt2;
         else if (found1 != "" && found2 == "")
            return found1 + "_" + dt1;
         else {
				// With a free slot on both sides, the numeric distances decide and a tie goes to
				// the later slot. For sgno 120 with 125 after and 118 before, part1 is 5 and part2
				// is 2, so 118 is returned. A value that fails to parse counts as 0.
				try {
					int found1_no = 0;
					int.TryParse(found1, out found1_no);
					int found2_no = 0;
					int.TryParse(found2, out found2_no);
					int sgno_no = 0;
					int.TryParse(sgno, out sgno_no);
					int part1 = found1_no - sgno_no;
					int part2 = sgno_no - found2_no;
					if (part1 > part2)
						return found2 + "_" + dt2;
					else
						return found1 + "_" + dt1;
				}
				catch {
					return "";
				}
         }
      }

      /// <summary>
      /// Same nearest-free-slot search without the subject filter, used when the entry's own
      /// subject has no free slot on either side.
      /// </summary>
      private string search_another_bin_yeartable_time(string subj, string sgno, OleDbConnection Conny) {
         string found1 = "", found2 = "";
         string dt1 = "", dt2 = "";
         string sql = "Select anow, sjg, adate, aday, achasi, aweekt From year_table where anow > '" + sgno + "' and ailsu in ('1', '5') order by ano";
         OleDbCommand cmd = new OleDbCommand(sql, Conny);
         OleDbDataReader dr = cmd.ExecuteReader();
         while (dr.Read()) {
            if (dr[1].ToString() == "") {
               found1 = dr[0].ToString();
               dt1 = dr[2].ToString() + "_" + dr[3].ToString() + "_" + dr[4].ToString() + "_" + dr[5].ToString();
               break;
            }
         }
         dr.Close();

         sql = "Select anow, sjg, adate, aday, achasi, aweekt From year_table where anow < '" + sgno + "' and ailsu in ('1', '5') order by ano desc";
         cmd = new OleDbCommand(sql, Conny);
         dr = cmd.ExecuteReader();
         while (dr.Read()) {
            if (dr[1].ToString() == "") {
               found2 = dr[0].ToString();
               dt2 = dr[2].ToString() + "_" + dr[3].ToString() + "_" + dr[4].ToString() + "_" + dr[5].ToString();
               break;
            }
         }
         dr.Close();

         if (found1 == "" && found2 == "")
            return "";
         else if (found1 == "" && found2 != "")
            return found2 + "_" + dt2;
         else if (found1 != "" && found2 == "")
            return found1 + "_" + dt1;
         else {
				try {
					int found1_no = 0;
					int.TryParse(found1, out found1_no);
					int found2_no = 0;
					int.TryParse(found2, out found2_no);
					int sgno_no = 0;
					int.TryParse(sgno, out sgno_no);
					int part1 = found1_no - sgno_no;
					int part2 = sgno_no - found2_no;
					if (part1 > part2)
						return found2 + "_" + dt2;
					else
						return found1 + "_" + dt1;
				}
				catch {
					return "";
				}
         }
      }

      /// <summary>
      /// Opens sm_md.mdb, year_table.mdb, sj1.mdb and sj2.mdb, rebuilds both 행 tables, then closes
      /// all four.
      /// </summary>
      public void make_hangsa_sj() {
         string smdbname = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=sm_md.mdb";
         string yrdbname = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=year_table.mdb";
         string sjdbname = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=sj1.mdb";
         string sjdbname2 = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=sj2.mdb";

         OleDbConnection Conn_smmd = new OleDbConnection(smdbname);
         Conn_smmd.Open();
         OleDbConnection Conny = new OleDbConnection(yrdbname);
         Conny.Open();
         OleDbConnection Conn1 = new OleDbConnection(sjdbname);
         Conn1.Open();
         OleDbConnection Conn2 = new OleDbConnection(sjdbname2);
         Conn2.Open();

         make_hangsa_sj(Conn_smmd, Conny, Conn1, Conn2);

         Conn_smmd.Close();
         Conn1.Close();
         Conn2.Close();
         Conny.Close();
      }

      /// <summary>
      /// Rebuilds 행 in both databases from hangsasubj, split at the mdno value baseno. Nothing
      /// happens when baseno is empty.
      /// </summary>
      public void make_hangsa_sj(OleDbConnection Conn_smmd, OleDbConnection Conny, OleDbConnection Conn_sj1, OleDbConnection Conn_sj2) {
			//지덕스에 실제 입력되지 않은 일정 삭제하기
         string baseno = "";

			// baseno is read from the first basesmmd row with abase '4'.
			OleDbCommand cmd_smmd = new OleDbCommand("Select baseno From basesmmd  Where abase = '4' ", Conn_smmd);
			OleDbDataReader dr = cmd_smmd.ExecuteReader();
			dr.Read();
			baseno = dr[0].ToString();
			dr.Close();

			if (baseno != "") {
				cmd_smmd = new OleDbCommand("Select ahmd, huchasi, huyear, ahname, sno From hangsasubj", Conn_smmd);
				dr = cmd_smmd.ExecuteReader();
				while (dr.Read()) {
					// Only nayoung has its apostrophes doubled; the other three values go into the
					// query as read.
					OleDbCommand cmd_smmd2 = new OleDbCommand("Select nayoung From huhangsa where shmd = '" + dr[0].ToString() + "' and huchasi = '" + dr[1].ToString() + "'and huyear = '" + dr[2].ToString() + "' and nayoung = '" + dr[3].ToString().Replace("'", "''") + "'", Conn_smmd);
					OleDbDataReader dr2 = cmd_smmd2.ExecuteReader();
					// A hangsasubj row is deleted when no huhangsa row matches all four fields;
					// this runs before the rebuild, so deleted rows are not copied.
					if (!dr2.HasRows) {
						new OleDbCommand("delete from hangsasubj where sno = " + dr[4].ToString(), Conn_smmd).ExecuteNonQuery();
					}
					dr2.Close();
				}
				dr.Close();

				// The year filter is appended right after baseno; baseno "12" with ayear "3" gives
				// "mdno < 12 and y3 = '1'".
				string year_condi = year_sql();
				// 행 is emptied and refilled with sno 1, 2, 3 and so on in ano order.
				new OleDbCommand("delete from 행", Conn_sj1).ExecuteNonQuery();
            cmd_smmd = new OleDbCommand("Select ahsubjcon, ahname, ahsubj, sp_t, ahmd, ahchasi From hangsasubj where mdno < " + baseno + year_condi + " order by ano ", Conn_smmd);
				dr = cmd_smmd.ExecuteReader();
				int i = 1;
				while (dr.Read()) {
					string anow = "", aweekt = "";
					// The slot comes from the first year_table row with the same date and period;
					// its mweek value is stored as aweekt, and both stay empty when no row
					// matches.
					OleDbCommand cmd = new OleDbCommand("Select anow, mweek From year_table Where adate = '" + dr[4].ToString() + "' and achasi = '" + dr[5].ToString() + "'", Conny);
					OleDbDataReader dr2 = cmd.ExecuteReader();
					while (dr2.Read()) {
						anow = dr2[0].ToString();
						aweekt = dr2[1].ToString();
						break;
					}
					dr2.Close();
               // GetString needs the first three columns to hold strings, and ahsubj must be
               // non-empty because its first character is converted by ayear.
               new OleDbCommand(
						"insert into 행(sno, nae, sub, subj, sp_t, sgno, aweekt) values("
						+ i + ", '" + dr.GetString(0).Replace("'", "''") + "', '" + dr.GetString(1).Replace("'", "''") + "', '" + convert_goju_subj_name2(dr.GetString(2)[0]).ToString() + "', '" + dr[3].ToString().Replace("'", "''") + "', '" + anow + "', '" + aweekt + "')", Conn_sj1).ExecuteNonQuery();
					i++;
				}
				dr.Close();


				// Second half: rows with mdno >= baseno go into 행 in sj2, numbered again from 1.
				new OleDbCommand("delete from 행", Conn_sj2).ExecuteNonQuery();
            cmd_smmd = new OleDbCommand("Select ahsubjcon, ahname, ahsubj, sp_t, ahmd, ahchasi From hangsasubj where mdno >= " + baseno + year_condi + " order by ano ", Conn_smmd);
				dr = cmd_smmd.ExecuteReader();
				i = 1;
				while (dr.Read()) {
					string anow = "", aweekt = "";
					OleDbCommand cmd = new OleDbCommand("Select anow, mweek From year_table Where adate = '" + dr[4].ToString() + "' and achasi = '" + dr[5].ToString() + "'", Conny);
					OleDbDataReader dr2 = cmd.ExecuteReader();
					while (dr2.Read()) {
						anow = dr2[0].ToString();
						aweekt = dr2[1].ToString();
						break;
					}
					dr2.Close();
               new OleDbCommand(
						"insert into 행(sno, nae, sub, subj, sp_t, sgno, aweekt) values("
						+ i + ", '" + dr.GetString(0).Replace("'", "''") + "', '" + dr.GetString(1).Replace("'", "''") + "', '" + convert_goju_subj_name2(dr.GetString(2)[0]).ToString() + "', '" + dr[3].ToString().Replace("'", "''") + "', '" + anow + "', '" + aweekt + "')", Conn_sj2).ExecuteNonQuery();
					i++;
				}
				dr.Close();
			}
      }

      /// <summary>
      /// Rewrites subject codes inside aa in place and returns the same array. Years 5 and 6 map
      /// one code, 3 and 4 map two, and 1 and 2 fold several codes into 슬, 자, 즐 and 바; any other
      /// year leaves the array unchanged.
      /// </summary>
      public string[] convert_goju_subj_name(string[] aa, string syear) {
         switch (syear) {
            case "5":
            case "6":
               for (int i = 0; i < aa.Length; i++) {
                  switch (aa[i]) {
                     case "안":
                        aa[i] = "자";
                        break;
                  }
               }
               break;
            case "3":
            case "4":
               for (int i = 0; i < aa.Length; i++) {
                  switch (aa[i]) {
                     case "실":
                        aa[i] = "과";
                        break;
                     case "안":
                        aa[i] = "자";
                        break;
                  }
               }
               break;
            case "1":
            case "2":
               for (int i = 0; i < aa.Length; i++) {
                  switch (aa[i]) {
                     case "실":
                     case "과":
                        aa[i] = "슬";
                        break;
                     case "영":
                        aa[i] = "자";
                        break;
                     case "체":
                     case "음":
                     case "미":
                        aa[i] = "즐";
                        break;
                     case "도":
                     case "사":
                        aa[i] = "바";
                        break;
                  }
               }
               break;
         }
         return aa;
      }

      /// <summary>
      /// Uses the cached ayear, reading usd.ini only while the field is still empty.
      /// </summary>
      public string[] convert_goju_subj_name(string[] aa) {
         if (ayear == "") ayear = inicls.IniControl.getIni(".\\usd.ini", "login", "ayear");
         return convert_goju_subj_name(aa, ayear);
      }

      /// <summary>
      /// Single-character form of the mapping above. Unlike the array form, it leaves '영' unchanged
      /// for years 1 and 2.
      /// </summary>
      public char convert_goju_subj_name2(char aa, string syear) {
         char cc = aa;
         switch (syear) {
            case "5":
            case "6":
               switch (cc) {
                  case '안':
                     cc = '자';
                     break;
               }
               break;
            case "3":
            case "4":
               switch (cc) {
                  case '실':
                     cc = '과';
                     break;
                  case '안':
                     cc = '자';
                     break;
               }
               break;
            case "1":
            case "2":
               switch (cc) {
                  case '실':
                  case '과':
                     cc = '슬';
                     break;
                  case '체':
                  case '음':
                  case '미':
                     cc = '즐';
                     break;
                  case '도':
                  case '사':
                     cc = '바';
                     break;
               }
               break;
         }
         return cc;
      }

      /// <summary>
      /// Same lazy ayear lookup as the array overload; make_hangsa_sj calls this form.
      /// </summary>
      public char convert_goju_subj_name2(char aa) {
         if (ayear == "") ayear = inicls.IniControl.getIni(".\\usd.ini", "login", "ayear");
         return convert_goju_subj_name2(aa, ayear);
      }

      /// <summary>
      /// Returns the " and yN = '1'" clause for ayear 1 to 6, ready to append to a WHERE clause;
      /// any other ayear returns "1".
      /// </summary>
      private string year_sql() {
         if (ayear == "") ayear = inicls.IniControl.getIni(".\\usd.ini", "login", "ayear");
         string condi = "1";
         switch (ayear) {
            case "1":
               condi = " and y1 = '1'";
               break;
            case "2":
               condi = " and y2 = '1'";
               break;
            case "3":
               condi = " and y3 = '1'";
               break;
            case "4":
               condi = " and y4 = '1'";
               break;
            case "5":
               condi = " and y5 = '1'";
               break;
            case "6":
               condi = " and y6 = '1'";
               break;
         }
         return condi;
      }

      /// <summary>
      /// Same clause built from the year given by the caller instead of the cached field.
      /// </summary>
      private string year_sql(string syear) {
         string condi = "1";
         switch (syear) {
            case "1":
               condi = " and y1 = '1'";
               break;
            case "2":
               condi = " and y2 = '1'";
               break;
            case "3":
               condi = " and y3 = '1'";
               break;
            case "4":
               condi = " and y4 = '1'";
               break;
            case "5":
               condi = " and y5 = '1'";
               break;
            case "6":
               condi = " and y6 = '1'";
               break;
         }
         return condi;
      }
      /// <summary>
      /// Cached year level, filled from usd.ini the first time a mapping or year_sql overload needs
      /// it and not reread afterwards; set_jucha_jindo and set_jucha_jindo_new read the ini into a
      /// local instead.
      /// </summary>
      private string ayear = "";

	}
}
