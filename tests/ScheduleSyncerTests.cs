using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.IO;
using Microsoft.Data.Sqlite;
using Xunit;

namespace set_jucha_aweekt_jindo {
   //작업 폴더는 프로세스에 하나: 이 클래스의 테스트는 하나씩 차례로 돈다
   public class ScheduleSyncerTests {
      //data/*.sql 로 만든 .mdb, orid.ini, usd.ini 가 있는 새 폴더를 작업 폴더로
      static void make_folder(string ayear, string st2) {
         // A GUID-named directory keeps each test's files apart. Making it the current directory
         // lets every relative .mdb and .ini path below resolve there.
         string dir = Path.Combine(Path.GetTempPath(), "sjtest_" + Guid.NewGuid().ToString("N"));
         Directory.CreateDirectory(dir);
         Directory.SetCurrentDirectory(dir);
         string data = Path.Combine(AppContext.BaseDirectory, "data");
         // sj1 and sj2 both start from sj.sql, so the two semester databases share one schema.
         foreach (string db in new string[] { "year_table", "sj1", "sj2", "jundam", "sm_md" })
            run(db, File.ReadAllText(Path.Combine(data, db.StartsWith("sj") ? "sj.sql" : db + ".sql")));
         File.Copy(Path.Combine(data, "orid.ini"), "orid.ini");
         set_usd(ayear, "홍길동");
         // The u1 '2' row carries st2, the first ano that counts as semester 2 in comparisons such
         // as TonghapSubjectFiller's. For example, st2 '5' puts ano 1 to 4 in semester 1.
         run("year_table", "insert into time_table values('2', '" + st2 + "')");
      }

      static void set_usd(string ayear, string aname) {
         // Overwrites the whole file, so a later call replaces the user name as well as the year.
         File.WriteAllText("usd.ini", "[login]\nayear=" + ayear + "\naname=" + aname + "\n");
      }

      static SqliteConnection open(string db) {
         // With Pooling=False, disposing the connection closes the file instead of keeping it open
         // in a pool.
         SqliteConnection conn = new SqliteConnection("Data Source=" + db + ".mdb;Pooling=False");
         conn.Open();
         return conn;
      }

      static void run(string db, string sql) {
         using (SqliteConnection conn = open(db)) {
            SqliteCommand cmd = conn.CreateCommand();
            // The text may hold several statements separated by ';', which Microsoft.Data.Sqlite
            // runs in turn.
            cmd.CommandText = sql;
            cmd.ExecuteNonQuery();
         }
      }

      //각 행의 열을 '|' 로 이어 붙인 목록
      static List<string> rows(string db, string sql) {
         List<string> list = new List<string>();
         using (SqliteConnection conn = open(db)) {
            SqliteCommand cmd = conn.CreateCommand();
            cmd.CommandText = sql;
            SqliteDataReader dr = cmd.ExecuteReader();
            while (dr.Read()) {
               string[] cols = new string[dr.FieldCount];
               // A NULL column comes back as DBNull, whose text is empty, so a row of two NULLs
               // reads as "|".
               for (int i = 0; i < cols.Length; i++)
                  cols[i] = dr[i].ToString();
               list.Add(string.Join("|", cols));
            }
         }
         return list;
      }

      //year_table 한 시간: "ano anow asubj ailsu", aweekt 는 w + 주, mweek 는 m + 주, adate 는 d + anow
      static void add_periods(params string[] periods) {
         foreach (string p in periods) {
            string[] c = p.Split(' ');
            // For example, "3 103 국 5" inserts ano 3, anow '103', asubj 국, ailsu '5', aweekt 'w1',
            // mweek 'm1', adate 'd103' and achasi '3', taking the first and third characters of
            // anow.
            run("year_table", "insert into year_table(ano, anow, asubj, ailsu, aweekt, mweek, adate, aday, achasi) values(" +
               c[0] + ", '" + c[1] + "', '" + c[2] + "', '" + c[3] + "', 'w" + c[1][0] + "', 'm" + c[1][0] + "', 'd" + c[1] + "', '월', '" + c[1][2] + "')");
         }
      }

      static OleDbConnection open_sj(string db) {
         // The Data Source is relative, so it opens the .mdb in the current test folder.
         OleDbConnection Conn = new OleDbConnection("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + db + ".mdb");
         Conn.Open();
         return Conn;
      }

      static void set_jucha_jindo(bool? apply_tong) {
         OleDbConnection Conn1 = open_sj("sj1");
         OleDbConnection Conn2 = open_sj("sj2");
         // null selects the two-argument overload; otherwise the bool is passed as apply_tong.
         if (apply_tong == null)
            new ScheduleSyncer().set_jucha_jindo(Conn1, Conn2);
         else
            new ScheduleSyncer().set_jucha_jindo(Conn1, Conn2, apply_tong.Value);
         Conn1.Close();
         Conn2.Close();
      }

      [Fact]
      public void set_jucha_jindo_gives_each_semester_its_periods() {
         make_folder("3", "5");
         //ano 순서와 넣는 순서를 다르게
         add_periods("4 104 _ 4", "3 103 국 5", "2 102 수 1", "1 101 국 1", "5 105 국 2", "8 203 _ 4", "7 202 수 1", "6 201 국 1");
         // sj1 국 starts with one row on sgno '999', 사 has a row although no 사 period exists, and 행
         // holds one row in each semester.
         run("sj1", "insert into 국(sno, sdan, sgno) values(1, '1단원', '999'); insert into 사(sno, sgno, aweekt) values(1, '999', 'w9'); insert into 행(sno) values(1)");
         run("sj2", "insert into 행(sno) values(1)");

         set_jucha_jindo(null);

         // Semester 1 has two 국 periods, 101 and 103 (ailsu 5), so the existing row takes 101 and
         // a 학기말 총정리 row is appended for 103. Ano 5, with ailsu '2', shows up in no table checked
         // here.
         Assert.Equal(new[] { "1|1단원|101|w1", "2|학기말 총정리|103|w1" }, rows("sj1", "select sno, sdan, sgno, aweekt from 국 order by sno"));
         Assert.Equal(new[] { "1|102|w1" }, rows("sj1", "select sno, sgno, aweekt from 수"));
         // 사 has no periods, so both its columns read back empty.
         Assert.Equal(new[] { "|" }, rows("sj1", "select sgno, aweekt from 사"));
         Assert.Equal(new[] { "104|w1" }, rows("sj1", "select sgno, aweekt from 행"));
         Assert.Equal(new[] { "201|w2" }, rows("sj2", "select sgno, aweekt from 국"));
         Assert.Equal(new[] { "202|w2" }, rows("sj2", "select sgno, aweekt from 수"));
         Assert.Equal(new[] { "203|w2" }, rows("sj2", "select sgno, aweekt from 행"));
      }

      [Fact]
      public void set_jucha_jindo_with_tong_fills_the_integrated_subjects() {
         make_folder("1", "4");
         // With st2 '4', 바, 슬 (ailsu 5) and 즐 fall before the split, and 바 plus a direct 통 period
         // fall after it.
         add_periods("1 101 바 1", "2 102 슬 5", "3 103 즐 1", "4 201 바 1", "5 202 통 1");

         set_jucha_jindo(true);

         Assert.Equal(new[] { "101" }, rows("sj1", "select sgno from 바"));
         Assert.Equal(new[] { "102" }, rows("sj1", "select sgno from 슬"));
         Assert.Equal(new[] { "103" }, rows("sj1", "select sgno from 즐"));
         // 통 lists each integrated-subject period, tagged with its subject in ayoung, in subject
         // order.
         Assert.Equal(new[] { "1|바|101", "2|슬|102", "3|즐|103" }, rows("sj1", "select sno, ayoung, sgno from 통 order by sno"));
         Assert.Equal(new[] { "201" }, rows("sj2", "select sgno from 바"));
         // The direct 통 period gets a row with no ayoung after the mirrored 바 row, the same order
         // in which TonghapSubjectFiller appends.
         Assert.Equal(new[] { "1|바|201", "2||202" }, rows("sj2", "select sno, ayoung, sgno from 통 order by sno"));
      }

      [Fact]
      public void set_jindo_sisu_jd_fills_the_specialist_class_tables() {
         make_folder("0", "4");
         run("jundam", "insert into jundam values('과학', '5', '3')");
         string table = "create table \"5과_3\" (sno integer, sno2 integer primary key, sgno text, aweekt text, ayoung text, sdan text, ssub text, scs text, sct text, sgs text, sp_i integer, sjg text default '')";
         run("sj1", table);
         run("sj2", table);
         // Class 과-53 has 101 and 102 before the split and 201 and 202 after it. The 과-54 period
         // at 103 is not placed in this table.
         add_periods("1 101 과-53 1", "2 102 과-53 4", "3 103 과-54 1", "4 201 과-53 5", "5 202 과-53 1");
         //102 에 고정된 줄(sp_i)은 그 시간을 지킨다
         run("sj1", "insert into \"5과_3\"(sno, sno2, sgno, aweekt, sp_i) values(1, 1, '102', 'w1', 7); insert into \"5과_3\"(sno, sno2, sgno) values(2, 2, '999'), (3, 3, '')");

         new ScheduleSyncer().set_jindo_sisu_jd();

         // The pinned row keeps 102, the other row takes 101, and sno is renumbered by sgno. The
         // third row, left without a period, is cleared.
         Assert.Equal(new[] { "1|2|101|w1", "2|1|102|w1", "3|3||" }, rows("sj1", "select sno, sno2, sgno, aweekt from \"5과_3\" order by sno"));
         List<string> sj2 = rows("sj2", "select sno, sgno, aweekt, sdan from \"5과_3\" order by sno");
         // sj2 had no rows, so both semester 2 periods get appended 학기말 총정리 rows.
         Assert.Equal(new[] { "1|201|w2|학기말 총정리", "2|202|w2|학기말 총정리" }, sj2);

         //교육과정담당자는 건드리지 않는다
         run("sj2", "update \"5과_3\" set sgno = ''");
         set_usd("0", "교육과정담당자");
         new ScheduleSyncer().set_jindo_sisu_jd();
         // sgno stays empty, so nothing was written under that user name.
         Assert.Equal(new[] { "", "" }, rows("sj2", "select sgno from \"5과_3\""));

         //ayear 0 의 set_jucha_jindo, 한 학기만의 set_jindo_sisu_jd 도 같은 채우기
         set_jucha_jindo(null);
         // Compared with the saved sj2 rows, so each later call must rebuild exactly what the
         // first set_jindo_sisu_jd wrote.
         Assert.Equal(sj2, rows("sj2", "select sno, sgno, aweekt, sdan from \"5과_3\" order by sno"));
         run("sj2", "update \"5과_3\" set sgno = ''");
         new ScheduleSyncer().set_jindo_sisu_jd("", "2");
         Assert.Equal(sj2, rows("sj2", "select sno, sgno, aweekt, sdan from \"5과_3\" order by sno"));
      }

      [Fact]
      public void set_jucha_jindo_new_keeps_fixed_and_moves_team_lessons() {
         make_folder("3", "9");
         // st2 '9' keeps every period in sj1. 국 has 101, 102, 103 and 105, while 104 is 수.
         add_periods("1 101 국 1", "2 102 국 1", "3 103 국 1", "4 104 수 1", "5 105 국 1");
         //103 고정, 104 로 잡힌 주제통합 수업은 104 가 수학이 되었으니 가까운 빈 국어 시간으로
         run("sj1", "insert into 국(sno, sno2) values(1, 1); insert into 국(sno, sno2, sgno, sjg) values(2, 2, '103', 'g'); " +
            "insert into 국(sno, sno2, sgno, sp_i) values(3, 3, '104', 1); insert into 국(sno, sno2) values(4, 4); " +
            "insert into tongnae values(1, '104', '국', 'd104', '월', '4')");

         new ScheduleSyncer().set_jucha_jindo_new();

         // sno2 1 and 4 take the free 101 and 102, the sjg 'g' row stays on 103, and the sp_i row
         // moves from 104 to 105.
         Assert.Equal(new[] { "1|101", "2|103", "3|105", "4|102" }, rows("sj1", "select sno2, sgno from 국 order by sno2"));
         //sno 는 sgno 순서로 다시 매긴다
         Assert.Equal(new[] { "1|1", "2|4", "3|2", "4|3" }, rows("sj1", "select sno, sno2 from 국 order by sno"));
         // The tongnae entry follows the moved lesson, with its date, weekday and period rewritten
         // from the 105 period.
         Assert.Equal(new[] { "105|d105|월|5" }, rows("sj1", "select sgno, mmdd, yuil, gyosi from tongnae"));
         Assert.Equal(new[] { "104" }, rows("sj1", "select sgno from 수"));
         // year_table marks 103 with 'g' and the new team-lesson period 105 with 'j'.
         Assert.Equal(new[] { "101|", "102|", "103|g", "104|", "105|j" }, rows("year_table", "select anow, sjg from year_table order by ano"));
      }

      [Fact]
      public void make_hangsa_sj_rebuilds_the_events_of_the_grade() {
         make_folder("3", "9");
         add_periods("1 101 국 1", "2 201 국 1");
         // A doubled quote inside a literal is an escaped quote, so one event is named 어린이'날. y3
         // and y4 flag the grade, and event 4 has no huhangsa entry.
         run("sm_md", "insert into basesmmd values('4', '10'); " +
            "insert into hangsasubj(sno, ano, mdno, ahmd, ahchasi, huchasi, huyear, ahname, ahsubjcon, ahsubj, sp_t, y3, y4) values" +
            "(1, 2, 12, 'd201', '1', 'h', '2026', '안전 교육', '행사', '안', 't2', '1', '')," +
            "(2, 1, 5, 'd101', '1', 'h', '2026', '어린이''날', '행사', '실', 't1', '1', '')," +
            "(3, 3, 6, 'd101', '1', 'h', '2026', '4학년 행사', '행사', '국', '', '', '1')," +
            "(4, 4, 7, 'd101', '1', 'h', '2026', '지운 행사', '행사', '국', '', '1', ''); " +
            "insert into huhangsa values('d201', 'h', '2026', '안전 교육'), ('d101', 'h', '2026', '어린이''날'), ('d101', 'h', '2026', '4학년 행사')");
         run("sj1", "insert into 행(sno, nae) values(1, '옛 행사')");

         new ScheduleSyncer().make_hangsa_sj();

         // The old '옛 행사' row is gone, and sj1 행 holds only the grade 3 event on 101, its subject
         // 실 shown as 과.
         Assert.Equal(new[] { "1|행사|어린이'날|과|t1|101|m1" }, rows("sj1", "select * from 행"));
         // The event on 201 lands in sj2, with 안 shown as 자.
         Assert.Equal(new[] { "1|행사|안전 교육|자|t2|201|m2" }, rows("sj2", "select * from 행"));
         // Only hangsasubj row 4, which has no huhangsa match, is removed. Row 3 stays even though
         // it is flagged for grade 4.
         Assert.Equal(new[] { "1", "2", "3" }, rows("sm_md", "select sno from hangsasubj order by sno"));
      }

      [Fact]
      public void convert_goju_subj_name_follows_the_grade() {
         make_folder("3", "9");
         ScheduleSyncer obj = new ScheduleSyncer();
         // Grade 1 maps 실 and 과 to 슬, 영 to 자, 음 to 즐 and 사 to 바, and leaves 안 as it is.
         Assert.Equal(new[] { "슬", "슬", "자", "즐", "바", "안" }, obj.convert_goju_subj_name(new[] { "실", "과", "영", "음", "사", "안" }, "1"));
         // Grades 3 and 4 turn 실 into 과, grades 5 and 6 keep 실, and both turn 안 into 자.
         Assert.Equal(new[] { "과", "자", "영" }, obj.convert_goju_subj_name(new[] { "실", "안", "영" }, "4"));
         Assert.Equal(new[] { "실", "자" }, obj.convert_goju_subj_name(new[] { "실", "안" }, "6"));
         Assert.Equal("슬영즐바", new string(new[] { obj.convert_goju_subj_name2('과', "2"), obj.convert_goju_subj_name2('영', "2"), obj.convert_goju_subj_name2('미', "2"), obj.convert_goju_subj_name2('도', "2") }));
         Assert.Equal("과자", new string(new[] { obj.convert_goju_subj_name2('실', "3"), obj.convert_goju_subj_name2('안', "3") }));
         Assert.Equal("실자", new string(new[] { obj.convert_goju_subj_name2('실', "5"), obj.convert_goju_subj_name2('안', "5") }));
         //학년을 주지 않으면 usd.ini 의 ayear
         Assert.Equal(new[] { "과" }, obj.convert_goju_subj_name(new[] { "실" }));
         // usd.ini holds ayear 3 here, so 실 becomes 과, as it does for grade 3.
         Assert.Equal('과', obj.convert_goju_subj_name2('실'));
      }
   }
}
