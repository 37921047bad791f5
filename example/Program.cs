/*
 * Runs the ScheduleSyncer job named by the first argument; only set_jucha_jindo opens connections
 * here, to sj1.mdb and sj2.mdb in the working folder, and closes them after the job.
 */
using System;
using System.Data.OleDb;

namespace set_jucha_aweekt_jindo {
   class Program {
      //.mdb, .ini 파일이 있는 폴더에서: dotnet run --project example -- JOB
      static void Main(string[] args) {
         ScheduleSyncer obj = new ScheduleSyncer();
         // A job name that matches no case falls through and does nothing.
         switch (args[0]) {
            case "set_jucha_jindo":
               OleDbConnection Conn1 = new OleDbConnection("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=sj1.mdb");
               Conn1.Open();
               OleDbConnection Conn2 = new OleDbConnection("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=sj2.mdb");
               Conn2.Open();
               // A second argument of "tong" selects the call that passes true.
               if (args.Length > 1 && args[1] == "tong")
                  obj.set_jucha_jindo(Conn1, Conn2, true);
               else
                  obj.set_jucha_jindo(Conn1, Conn2);
               Conn1.Close();
               Conn2.Close();
               break;
            case "set_jucha_jindo_new":
               obj.set_jucha_jindo_new();
               break;
            case "set_jindo_sisu_jd":
               obj.set_jindo_sisu_jd();
               break;
            case "make_hangsa_sj":
               obj.make_hangsa_sj();
               break;
            case "convert_goju_subj_name":
               // args[1] is the second parameter and the rest go as the first:
               // "convert_goju_subj_name X a b" passes {a, b} and X.
               Console.WriteLine(string.Join(",", obj.convert_goju_subj_name(args[2..], args[1])));
               break;
         }
      }
   }
}
