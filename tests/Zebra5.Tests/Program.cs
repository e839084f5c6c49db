using System;
using System.Reflection;
using FenroZa.com.Zebra5;
using FenroZa.com.Zebra5.Utils;

namespace Zebra5.Tests
{
	/// <summary>
	/// バックアップ in a process of its own: FormMain.makePasswdFile finds the password file's folder in
	/// Application.UserAppDataPath, which is named after the entry assembly (this one: company FenroZa, as Zebra5.exe).
	/// </summary>
	public static class Program
	{
		[STAThread]
		public static int Main(string[] args)
		{
			Ui.CloseModals(() =>
			{
				if (!FormMain.DbConnect()) return;
				using (FormMain main = new FormMain())
				{
					typeof(FormMain).GetField("hash_ini", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(main, ClassUtils.GetIniFile());
					Ui.Call(main, "DoBackup", args[0]);
				}
			});
			return Ui.Messages.Contains("バックアップを取りました") ? 0 : 1;
		}
	}
}
