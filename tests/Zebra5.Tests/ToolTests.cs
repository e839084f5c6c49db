/*
 * These tests exercise the tool functions end to end: changing the base date and its effect on
 * computed ages, automatic log deletion, registration with a rejected password, and backup and
 * restore through pg_dump and pg_restore from the stubs directory. Each instance gets its own tag
 * and uses it to mark the rows it inserts, so its counts are not disturbed by data from other
 * tests. Backup runs as a separate process started from the test assembly, and restore runs
 * through FormRestore. After every restore, GlobalCon must be open again.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using FenroZa.com.Zebra5;
using FenroZa.com.Zebra5.Daily;
using FenroZa.com.Zebra5.EditData.KojinDataMente;
using FenroZa.com.Zebra5.KankyouSettei;
using FenroZa.com.Zebra5.UserControls;
using FenroZa.com.Zebra5.Utils;
using Xunit;

namespace Zebra5.Tests
{
	public class ToolTests
	{
		/// <summary>
		/// "T" plus six hex digits from a new Guid; it marks the kojin_cd and user_id values this
		/// instance inserts.
		/// </summary>
		string tag = "T" + Guid.NewGuid().ToString("N").Substring(0, 6);
		/// <summary>
		/// Found by going five directory levels up from the test assembly's location.
		/// </summary>
		static string Stubs = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(ToolTests).Assembly.Location), "../../../../../stubs"));

		public ToolTests() { Db.Ensure(); }

		[Fact]
		public void NewBaseDateChangesTheComputedAgeAndUnreadableDateIsRefused()
		{
			using (FormChangeKijyunbi f = new FormChangeKijyunbi())
			{
				Ui.Click(f, "FormChangeKijyunbi_Load");
				// The trailing x makes the date unreadable, so OK must refuse it with exactly one
				// message.
				Ui.Get<TextBox>(f, "textBoxKijyunbi").Text = "2030/04/01x";
				Ui.Messages.Clear();
				Ui.CloseModals(() => Ui.Click(f, "buttonOK_Click"));
				Assert.Single(Ui.Messages);
				Ui.Get<TextBox>(f, "textBoxKijyunbi").Text = "2030/04/01";
				Ui.Click(f, "buttonOK_Click");
				Assert.Equal(DialogResult.OK, f.DialogResult);
			}
			using (FormMain main = new FormMain())
			{
				// GetKijyunbi reads back the stored base date, which shows in ISO form.
				Ui.Call(main, "GetKijyunbi");
				Assert.Equal("2030-04-01", Ui.Get<zTextBox>(main, "zTextBox1").Text);
			}
			using (FormKojinDataMente f = KojinDataMenteTests.Open())
			{
				Ui.Get<zTextBox>(f, "ZTBBirthday").Text = "2000-01-01";
				Ui.Click(f, "ZTBBirthday_Validated");
				// Worked example: from 2000-01-01 to the base date 2030-04-01 is 30 years and 3
				// months.
				Assert.Equal(30, Ui.Get<zTextBox>(f, "ZTBAgeYY").Value);
				Assert.Equal(3, Ui.Get<zTextBox>(f, "ZTBAgeMM").Value);
			}
		}

		[Fact]
		public void LogDeleteAutoSavedInSettingsKeepsThatManyDays()
		{
			// One row is 10 days old and the other 3 days old, both under this test's tag.
			Db.Exec("insert into user_log (nichiji, user_id, tanmatsu, koui) values (now() - interval '10 days', :p0, 'pc', 'old'), (now() - interval '3 days', :p0, 'pc', 'new')", tag);
			using (FormMenu f = new FormMenu())
			{
				Ui.Click(f, "FormMenu_Load");
				Ui.Get<NumericUpDown>(f, "numericUpDownLogDays").Value = 5;
				// OK saves the retention period of 5 days to the ini file.
				Ui.Click(f, "buttonOK_Click");
			}
			Assert.Equal("5", ClassUtils.GetIniFile()["LogDeleteAuto"]);
			// Saving must keep the other ini keys, such as the database address.
			Assert.Equal("127.0.0.1", ClassUtils.GetIniFile()["DatabaseAddress"]);
			ClassLog.DeleteAuto(FormMain.GlobalCon);
			// With 5 days kept, the 10-day-old row is deleted and only "new" remains.
			Assert.Equal("new", Db.Scalar("select string_agg(koui, ',') from user_log where user_id = :p0", tag));
		}

		[Fact]
		public void RegistrationWithAWrongPasswordMakesNokoriMinusOne()
		{
			try
			{
				using (FormRiyousyaTouroku f = new FormRiyousyaTouroku())
				{
					Ui.Click(f, "FormRiyousyaTouroku_Load");
					// The machine id is shown as eight upper-case hex digits.
					Assert.Matches("^[0-9A-F]{8}$", Ui.Get<TextBox>(f, "textBoxHdd_id").Text);
					Ui.Get<TextBox>(f, "textBoxRiyousya_no").Text = "47000";
					Ui.Get<TextBox>(f, "textBoxPW").Text = "ABCD1234";
					Ui.CloseModals(() => Ui.Click(f, "buttonUpdate_Click"));
				}
				// A fresh form reads the stored registration state; a rejected registration gives
				// Nokori = -1.
				using (FormRiyousyaTouroku f = new FormRiyousyaTouroku())
					Assert.Equal(-1, f.Nokori);
			}
			finally
			{
				// Runs even if an assertion fails, so later tests never see the rejected
				// registration.
				Db.Exec("delete from ninsyou");
			}
			using (FormRiyousyaTouroku f = new FormRiyousyaTouroku())
				Assert.Equal(30, f.Nokori);
		}

		[Fact]
		public void BackupRestoredOverAChangedDatabaseBringsThePersonsBack()
		{
			Db.Exec("insert into kmaster (kojin_cd, sei) values (:p0, '一'), (:p1, '二')", tag + "1", tag + "2");
			Hashtable ini = ClassUtils.GetIniFile();
			// Points the backup and restore tools at the executables found under the stubs
			// directory.
			ini["pg_dump_path"] = ClassUtils.SearchDirectorySub(Stubs, "pg_dump.exe");
			ini["pg_restore_path"] = ClassUtils.SearchDirectorySub(Stubs, "pg_restore.exe");
			ClassUtils.SetIniFile(ini);
			string dump = Path.GetTempFileName();
			string exe = typeof(ToolTests).Assembly.Location;
			// The backup run is started from the test assembly, so the same settings are copied
			// next to it.
			File.Copy(Application.StartupPath + "/Zebra5.ini", Path.GetDirectoryName(exe) + "/Zebra5.ini", true);
			Func<string, int> backup = file =>
			{
				// Runs the test assembly under mono with the dump path as its only argument; the
				// exit code is the backup result.
				System.Diagnostics.ProcessStartInfo info = new System.Diagnostics.ProcessStartInfo("mono", "\"" + exe + "\" " + file);
				info.UseShellExecute = false;
				using (System.Diagnostics.Process p = System.Diagnostics.Process.Start(info))
				{
					p.WaitForExit();
					return p.ExitCode;
				}
			};
			Assert.Equal(0, backup(dump));
			Assert.True(new FileInfo(dump).Length > 1000);
			// pg_dump cannot write there: the backup is reported as failed
			Assert.Equal(1, backup("/nonexistent/zebra5.dump"));

			// Removes one person after the backup, so only a successful restore brings the count
			// back to 2.
			Db.Exec("delete from kmaster where kojin_cd = :p0", tag + "2");
			string bad = Path.GetTempFileName();
			File.WriteAllText(bad, "no archive");
			// A wrong administrator password must fail before restoring; a file that is not an
			// archive must fail during restoring.
			Assert.EndsWith("管理者でのコマンドに失敗しました", Restore(dump, "Wrong"));
			Assert.Equal("リストアに失敗しました", Restore(bad, "VerySecret"));
			Assert.Equal("リストアしました", Restore(dump, "VerySecret"));
			Assert.Equal(2L, Db.Scalar("select count(*) from kmaster where kojin_cd like :p0", tag + "%"));
		}

		/// <summary>ツール > リストア with the administrator's password; the first message shown.</summary>
		static string Restore(string file, string password)
		{
			using (FormRestore f = new FormRestore())
			{
				Ui.Get<TextBox>(f, "textBoxFile").Text = file;
				Ui.Get<TextBox>(f, "textBoxDBAdminUID").Text = "postgres";
				Ui.Get<TextBox>(f, "textBoxDBAdminPW").Text = password;
				Ui.Get<TextBox>(f, "textBoxDBAdminDB").Text = "postgres";
				Ui.Messages.Clear();
				Ui.CloseModals(() => Ui.Click(f, "buttonStart_Click"));
			}
			// the program is connected again, whatever the restore did
			Assert.Equal(System.Data.ConnectionState.Open, FormMain.GlobalCon.State);
			// The first message collected is the outcome; the call throws if no message was shown.
			return Ui.Messages[0];
		}
	}
}
