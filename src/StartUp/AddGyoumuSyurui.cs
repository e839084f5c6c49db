/*
 * Adds the integer gyoumusyurui column to person table 3 and registers it in info_field with
 * meisyou_master as its reference table.
 */
using System;
using Npgsql;

namespace FenroZa.com.Zebra5.StartUp
{
	/// <summary>
	/// 配属に業務種類（名称マスタ）を追加する
	/// </summary>
	public class AddGyoumuSyurui
	{
		public void Add()
		{
			StartUpUtils.AddField(3, "gyoumusyurui", "業務種類", "integer", "meisyou_master");
		}
	}
}
