/*
 * Migration 66 adds sixteen option rows, one for each index from 0 to 15, and Down deletes the
 * same rows by name. Both loops build each name the same way, so every row that Up adds is matched
 * on the way down.
 */
using FluentMigrator;
using System;

namespace Veltatec.DataBase.Migrations
{
	[Migration(66)]
	public class M066InsertOptionFlowNames : Migration
	{
		private const int MaxChrCount = 16;
		private const string Section = "Web";
		private const string OptionFlowNames = "FlowNames";

		public override void Up()
		{
			for (var chrId = 0; chrId < MaxChrCount; chrId++)
			{
				// For chrId 7 this writes the name WebFlowNames#00007 with the value 7|1|. D5 pads
				// the index to five digits, and the prefix is joined to the name with no
				// separator.
				InsertOption(Section, $"{OptionFlowNames}#{chrId:D5}", $"{chrId}|1|");
			}
		}

		public override void Down()
		{
			for (var chrId = 0; chrId < MaxChrCount; chrId++)
			{
				RemoveOption(Section, $"{OptionFlowNames}#{chrId:D5}");
			}
		}
		private void InsertOption(string prefix, string nameOption, string valueOption)
		{
			this.Insert.IntoTable("option")
				.Row(new { Id = Guid.NewGuid(), Name = $"{prefix}{nameOption}", Value = valueOption });
		}

		private void RemoveOption(string prefix, string nameOption)
		{
			this.Delete.FromTable("option")
				.Row(new { Name = $"{prefix}{nameOption}" });
		}
	}
}
