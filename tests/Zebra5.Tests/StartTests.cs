/*
 * These tests check the first start and the main window against the shared database that Db.Ensure
 * builds once per test run. Setup must leave the system tables, the personal tables and an
 * administrator user in place, with no licence table. Loading FormMain must show five tabs and a
 * trial notice, and must register the empty user in curr_user; closing it must remove that row.
 * The upgrade steps are run against a schema rolled back to an older shape, and run a second time
 * to show that they leave an already upgraded database as it is.
 */
using System;
using System.Windows.Forms;
using FenroZa.com.Zebra5;
using Xunit;

namespace Zebra5.Tests
{
	public class StartTests
	{
		/// <summary>
		/// xUnit makes a new instance for each test, so every test calls Ensure; only the first
		/// call in the process does any work.
		/// </summary>
		public StartTests() { Db.Ensure(); }

		[Fact]
		public void SetupCreatesSystemAndPersonalTablesAndAdmin()
		{
			// Each table must appear exactly once in information_schema.
			foreach (string table in new[] { "kmaster", "khaizoku", "kcalc", "user_main", "print_meisai" })
				Assert.Equal(1L, Db.Scalar("select count(*) from information_schema.tables where table_name = :p0", table));
			// The administrator that setup creates must have level 1.
			Assert.Equal(1L, Db.Scalar("select count(*) from user_main where user_id = 'Zebra5User' and level = 1"));
			Assert.Equal(0L, Db.Scalar("select count(*) from information_schema.tables where table_name = 'licensed'"));
		}

		[Fact]
		public void MainLoadShowsFiveTabsAndTrialAndClosingLogsOff()
		{
			Ui.Messages.Clear();
			using (FormMain main = new FormMain())
			{
				// Load runs with CloseModals, so the trial notice and any other dialog close by
				// themselves and their texts go into Messages.
				Ui.CloseModals(() => Ui.Click(main, "FormMain_Load"));
				TabControl tabs = Ui.Get<TabControl>(main, "tabControl1");
				Assert.Equal(new[] { "日常業務", "印刷", "分析", "個人データ管理", "管理者" }, TabTexts(tabs));
				Assert.Contains(Ui.Messages, m => m.Contains("あと 30 日で利用期限が切れます。"));
				// Db.Ensure sets FormMain.User_id to "", so the logged-in session is recorded
				// under the empty user id.
				Assert.NotEqual(0L, Db.Scalar("select count(*) from curr_user where user_id = ''"));

				// Closing must delete the curr_user row that loading added.
				Ui.Call(main, "FormMain_Closing", main, new System.ComponentModel.CancelEventArgs());
				Assert.Equal(0L, Db.Scalar("select count(*) from curr_user where user_id = ''"));
			}
		}

		/// <summary>
		/// Copies the captions in tab order, so Assert.Equal compares both the texts and their
		/// order.
		/// </summary>
		static string[] TabTexts(TabControl tabs)
		{
			string[] texts = new string[tabs.TabPages.Count];
			for (int i = 0; i < texts.Length; i++) texts[i] = tabs.TabPages[i].Text;
			return texts;
		}

		[Fact]
		public void StartUpUpgradesAnOlderDatabaseAndLeavesACurrentOneAlone()
		{
			// Records which table.field pairs have orderby = 1, so the rebuilt column can be
			// compared with the original.
			string before = Db.Scalar("select string_agg(table_no || '.' || field_no, ',' order by table_no) from info_field where orderby = 1").ToString();
			// These three statements turn the current schema back into an older one: no orderby
			// column, no quitreason column and no field entry for it.
			Db.Exec("alter table info_field drop column orderby");
			Db.Exec("alter table kmaster drop column quitreason");
			Db.Exec("delete from info_field where table_no = 1 and name_e = 'quitreason'");
			// The second pass runs on a database that is already upgraded and must change nothing.
			for (int run = 0; run < 2; run++)
			{
				new FenroZa.com.Zebra5.StartUp.AddOrderByField().Add();
				new FenroZa.com.Zebra5.StartUp.AddQuitReason().Add();
			}
			Assert.Equal(before, Db.Scalar("select string_agg(table_no || '.' || field_no, ',' order by table_no) from info_field where orderby = 1"));
			// quitreason must come back as field 19 of table 1.
			Assert.Equal(19, Db.Scalar("select field_no from info_field where table_no = 1 and name_e = 'quitreason'"));
			Assert.Equal(1L, Db.Scalar("select count(*) from information_schema.columns where table_name = 'kmaster' and column_name = 'quitreason'"));
		}

		[Fact]
		public void AboutBoxShowsTheLimitedEditionOnItsBackground()
		{
			using (FormAboutZebra f = new FormAboutZebra())
			{
				Ui.Click(f, "FormAboutZebra_Load");
				Assert.Equal("機能限定版", Ui.Get<Label>(f, "labelGentei").Text);
				Assert.NotNull(f.BackgroundImage);
			}
		}
	}
}
