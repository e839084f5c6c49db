/*
 * Adds a text column quitreason to person table 1 and registers it in info_field with no reference
 * table.
 */
using System;
using Npgsql;

namespace FenroZa.com.Zebra5.StartUp
{
	/// <summary>
	/// 個人マスタに退職理由を追加する
	/// </summary>
	public class AddQuitReason
	{
		public void Add()
		{
			StartUpUtils.AddField(1, "quitreason", "退職理由", "text", "");
		}
	}
}
