/*
 * Db creates the test database once, the way a first start does: it runs FormSetup when there is
 * no Zebra5.ini or no server answers, and otherwise reuses the existing database. It then opens
 * FormMain.GlobalCon, which every Scalar and Exec call uses, so Ensure must run before any of
 * them. Ui drives the program's forms without a user. It calls private event handlers and reads
 * private fields by reflection, and it closes any modal dialog with a timer while recording the
 * dialog's text in Messages.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using FenroZa.com.Zebra5;
using FenroZa.com.Zebra5.Setup;
using Npgsql;

namespace Zebra5.Tests
{
	/// <summary>
	/// The test database: made once through FormSetup (as a first start does), then opened as FormMain.GlobalCon.
	/// </summary>
	public static class Db
	{
		/// <summary>
		/// Set only after setup and connection succeed, so a failing assertion leaves it false and
		/// the next test tries again.
		/// </summary>
		static bool ready;

		public static void Ensure()
		{
			if (ready) return;
			// Setup runs when the ini file is missing or when TryConnect fails; otherwise
			// TryConnect has already set GlobalCon.
			if (!File.Exists(Application.StartupPath + "/Zebra5.ini") || !TryConnect())
			{
				using (FormSetup setup = new FormSetup())
				{
					setup.WithPostgreSQL = true;
					// FormSetup_Load does the whole setup; the dialogs it shows along the way are
					// closed, and it must end with OK.
					Ui.CloseModals(() => Ui.Call(setup, "FormSetup_Load", null, EventArgs.Empty));
					Xunit.Assert.Equal(DialogResult.OK, setup.DialogResult);
				}
				Xunit.Assert.True(FormMain.DbConnect());
			}
			// All per-user rows in these tests are keyed by the empty user id.
			FormMain.User_id = "";
			// Inserts the base date only when the row is absent, so running Ensure again on an
			// existing database adds no duplicates.
			Exec("insert into kijyunbi (user_id, kijyunbi) select '', current_date where not exists (select 1 from kijyunbi where user_id = '')");
			ready = true;
		}

		static bool TryConnect()
		{
			try
			{
				FormMain.GlobalCon = new NpgsqlConnection("Server=127.0.0.1;Port=5432;User Id=zebra5;Database=zebra5;Encoding=UTF8;Password=zebra01234;Pooling=False;");
				FormMain.GlobalCon.Open();
				return true;
			}
			catch
			{
				// Any failure, such as no server or rejected credentials, is treated as "no
				// database yet", and setup runs.
				return false;
			}
		}

		public static object Scalar(string sql, params object[] args)
		{
			return Command(sql, args).ExecuteScalar();
		}

		public static void Exec(string sql, params object[] args)
		{
			Command(sql, args).ExecuteNonQuery();
		}

		/// <summary>
		/// Arguments are bound by position as p0, p1, …; for example, Scalar("… = :p0", "kmaster")
		/// binds p0 = "kmaster". A null argument is sent as DBNull.Value, so it reaches SQL as
		/// NULL.
		/// </summary>
		static NpgsqlCommand Command(string sql, object[] args)
		{
			NpgsqlCommand cmd = new NpgsqlCommand(sql, FormMain.GlobalCon);
			for (int i = 0; i < args.Length; i++)
				cmd.Parameters.AddWithValue("p" + i, args[i] ?? DBNull.Value);
			return cmd;
		}
	}

	/// <summary>
	/// Drives forms as the program does: handlers by reflection, modal message boxes closed by a timer.
	/// </summary>
	public static class Ui
	{
		/// <summary>
		/// Shared by all tests and never cleared here, so a test clears it before the step whose
		/// messages it checks.
		/// </summary>
		public static List<string> Messages = new List<string>();

		/// <summary>
		/// Runs the action; every form that opens meanwhile (message boxes, dialogs) is closed and its text kept in Messages.
		/// </summary>
		public static void CloseModals(Action action, Func<Form, bool> handle = null)
		{
			// Forms that are already open are left alone; only windows that appear while the
			// action runs are handled.
			HashSet<Form> before = new HashSet<Form>();
			foreach (Form f in Application.OpenForms) before.Add(f);
			// A Windows Forms timer ticks on the UI thread, and a modal dialog keeps the message
			// loop running, so ticks fire while the action is blocked inside ShowDialog, every 200
			// ms.
			Timer timer = new Timer();
			timer.Interval = 200;
			timer.Tick += delegate
			{
				// Iterates over a copy, because closing a form changes Application.OpenForms
				// during the loop.
				foreach (Form f in new List<Form>(Application.OpenForms.Cast()))
				{
					if (before.Contains(f) || !f.Visible) continue;
					// A form with a private msgbox_text field reports that text; any other form
					// reports its caption.
					FieldInfo text = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
					Messages.Add(text != null ? (string)text.GetValue(f) : f.Text);
					// If handle returns true, the form stays open, so the caller can act on it
					// instead.
					if (handle == null || !handle(f)) f.Close();
				}
			};
			timer.Start();
			// The timer stops even when the action throws, so it cannot close forms opened by
			// later tests.
			try { action(); }
			finally { timer.Stop(); timer.Dispose(); }
		}

		static IEnumerable<Form> Cast(this FormCollection forms)
		{
			foreach (Form f in forms) yield return f;
		}

		/// <summary>
		/// Passing a Type calls a static method. The search climbs base types with DeclaredOnly, so
		/// private methods declared on a base class are found too.
		/// </summary>
		public static object Call(object target, string method, params object[] args)
		{
			Type t = target as Type ?? target.GetType();
			MethodInfo m = null;
			for (; m == null && t != null; t = t.BaseType)
				m = t.GetMethod(method, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly);
			try { return m.Invoke(target is Type ? null : target, args); }
			catch (TargetInvocationException e) { throw e.InnerException; }
		}

		/// <summary>
		/// Reads instance fields only, searching from the most derived type upward; an unknown name
		/// throws MissingFieldException.
		/// </summary>
		public static T Get<T>(object target, string field)
		{
			for (Type t = target.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(field, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
				if (f != null) return (T)f.GetValue(target);
			}
			throw new MissingFieldException(field);
		}

		public static void Click(object form, string handler)
		{
			// Calls the handler the way an event would, with the form as sender and empty event
			// args.
			Call(form, handler, form, EventArgs.Empty);
		}

		/// <summary>Presses the button with this caption that is shown on the open form, as a user does.</summary>
		public static void Press(Form form, string caption)
		{
			// Searches only the form's top-level controls and clicks the first visible button
			// whose caption matches exactly.
			foreach (Control c in form.Controls)
				if (c is Button && c.Text == caption && c.Visible) { ((Button)c).PerformClick(); return; }
			throw new Xunit.Sdk.XunitException(caption + " is not on " + form.Text);
		}
	}
}
