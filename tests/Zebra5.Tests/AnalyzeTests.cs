/*
 * xUnit tests for three analysis forms, run against the database that Db.Ensure prepares. The
 * constructor sets the shared base date, retires every existing person, and builds a head office
 * with two departments plus seven persons whose codes and names carry a random tag. Each test then
 * runs one form's Load handler and compares the figures the form computed with values traced from
 * that data: an age pyramid, a placement tree with head counts, and per-department averages.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using FenroZa.com.Zebra5;
using FenroZa.com.Zebra5.Analyze.Graph;
using FenroZa.com.Zebra5.Analyze.Haichi;
using FenroZa.com.Zebra5.Analyze.Haizokubetsu;
using Xunit;

namespace Zebra5.Tests
{
	/// <summary>
	/// Five persons in two departments under a head office, on the base date 2025-04-01; one more is hired after it, everybody else has left.
	/// </summary>
	public class AnalyzeTests
	{
		/// <summary>
		/// Five hex digits of a new GUID make the codes and the head office name unique to this
		/// test instance.
		/// </summary>
		string tag = "N" + Guid.NewGuid().ToString("N").Substring(0, 5);
		int honsya, eigyou, soumu;

		public AnalyzeTests()
		{
			Db.Ensure();
			Db.Exec("update kijyunbi set kijyunbi = '2025-04-01' where user_id = ''");
			// Retiring everyone already in kmaster keeps older rows out of the counts asserted
			// below.
			Db.Exec("update kmaster set quitdate = '2000-01-01'");
			honsya = Convert.ToInt32(Db.Scalar("insert into haizoku_master (parent_haizoku_no, haizoku_name) values (0, :p0) returning haizoku_no", "本社" + tag));
			eigyou = Convert.ToInt32(Db.Scalar("insert into haizoku_master (parent_haizoku_no, haizoku_name) values (:p0, '営業部') returning haizoku_no", honsya));
			soumu = Convert.ToInt32(Db.Scalar("insert into haizoku_master (parent_haizoku_no, haizoku_name) values (:p0, '総務部') returning haizoku_no", honsya));
			Person("A", 1, "1990-04-01", "2015-04-01", null, eigyou);
			Person("B", 2, "1992-10-01", "2020-04-01", null, eigyou);
			Person("C", 1, "1980-04-01", "2000-04-01", null, soumu);
			// C's second posting moves C to 営業部, but it takes effect in 2026, after the base date,
			// so C still counts in 総務部.
			Db.Exec("insert into khaizoku (kojin_cd, eda, hatsureibi, haizoku1, haizoku2, haizoku3) values (:p0, 2, '2026-01-01', :p1, :p2, -1)", tag + "C", honsya, eigyou);
			// D's department is -1, so D sits directly under the head office.
			Person("D", 2, "1995-04-01", "2018-04-01", null, -1);
			// E leaves the day before the base date and F leaves on it; neither appears in any
			// count, so leaving on the base date already excludes a person.
			Person("E", 1, "1985-04-01", "2010-04-01", "2025-03-31", soumu);
			Person("F", 1, "1985-04-01", "2010-04-01", "2025-04-01", soumu);
			// G joins after the base date and is not counted either.
			Person("G", 2, "2002-05-01", "2025-06-01", null, eigyou);
		}

		/// <summary>
		/// Each person gets a kmaster row and a first posting dated 2020-04-01 under the head
		/// office and the given department.
		/// </summary>
		void Person(string id, int sex, string birthday, string joindate, string quitdate, int dept)
		{
			Db.Exec("insert into kmaster (kojin_cd, sei, mei, sex, birthday, joindate, quitdate) values (:p0, :p1, :p2, :p3, :p4::date, :p5::date, :p6::date)", tag + id, "姓" + id, "名", sex, birthday, joindate, quitdate);
			Db.Exec("insert into khaizoku (kojin_cd, eda, hatsureibi, haizoku1, haizoku2, haizoku3) values (:p0, 1, '2020-04-01', :p1, :p2, -1)", tag + id, honsya, dept);
		}

		[Fact]
		public void PyramidCountsPersonsInServiceByFiveYearBandAndSex()
		{
			using (FormBunpuGraph f = new FormBunpuGraph())
			{
				Ui.Click(f, "FormBunpuGraph_Load");
				SortedList bands = Ui.Get<SortedList>(f, "FBands");
				// On the base date the persons in service are D 30, B 32, A 35 and C 45. The 40
				// band is listed even though it is empty.
				Assert.Equal(new object[] { 30, 35, 40, 45 }, new ArrayList(bands.Keys).ToArray());
				// Each array holds the counts for sex 1 and sex 2: D and B are both sex 2, so band
				// 30 is {0, 2}.
				Assert.Equal(new[] { 0, 2 }, (int[])bands[30]);
				Assert.Equal(new[] { 1, 0 }, (int[])bands[35]);
				Assert.Equal(new[] { 0, 0 }, (int[])bands[40]);
				Assert.Equal(new[] { 1, 0 }, (int[])bands[45]);
			}
		}

		[Fact]
		public void PlacementTreeHasEachDepartmentWithItsPersonsAndCount()
		{
			using (FormJininHaichihyo f = new FormJininHaichihyo())
			{
				Ui.Click(f, "FormJininHaichihyo_Load");
				TreeNode top = null;
				foreach (TreeNode n in Ui.Get<TreeView>(f, "treeView1").Nodes) if (n.Text.StartsWith("本社" + tag)) top = n;
				// The head office counts only D, who has no department; persons in its departments
				// are not added to its count.
				Assert.Equal("本社" + tag + "（1人）", top.Text);
				Assert.Equal(new List<string> { tag + "D 姓D　名", "営業部（2人）", "総務部（1人）" }, Texts(top.Nodes));
				Assert.Equal(new List<string> { tag + "A 姓A　名", tag + "B 姓B　名" }, Texts(top.Nodes[1].Nodes));
				Assert.Equal(new List<string> { tag + "C 姓C　名" }, Texts(top.Nodes[2].Nodes));
			}
		}

		static List<string> Texts(TreeNodeCollection nodes)
		{
			List<string> texts = new List<string>();
			foreach (TreeNode n in nodes) texts.Add(n.Text);
			return texts;
		}

		[Fact]
		public void AveragesPerDepartmentInYearsToOneDecimal()
		{
			using (FormMain main = new FormMain()) Ui.Call(main, "GetMeisyou");
			using (FormHeikin f = new FormHeikin())
			{
				Ui.Click(f, "FormHeikin_Load");
				Dictionary<string, string> rows = new Dictionary<string, string>();
				foreach (ListViewItem i in Ui.Get<ListView>(f, "listView1").Items)
					rows[i.Text] = i.SubItems[1].Text + "/" + i.SubItems[2].Text + "/" + i.SubItems[3].Text;
				// The columns are count, average age and average service in years. The head office
				// has only D: age 30, and 7 years from 2018 to 2025.
				Assert.Equal("1/30.0/7.0", rows["本社" + tag]);
				// In 営業部, A is 35.0 and B is 32.5, which average to 33.75 and show as 33.8; their
				// service of 10 and 5 years averages 7.5.
				Assert.Equal("2/33.8/7.5", rows["本社" + tag + "\\営業部"]);
				// In 総務部, C alone is 45 with 25 years of service.
				Assert.Equal("1/45.0/25.0", rows["本社" + tag + "\\総務部"]);
				Assert.Equal("配属別平均", f.Text);
			}
		}
	}
}
