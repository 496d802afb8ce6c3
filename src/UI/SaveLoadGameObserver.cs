/*
 * Serializes SaveGameDataContainer to and from two XML files: a game save for each slot and a
 * records file shared by the speedrun and bossrush modes. Loaders overwrite container fields from
 * the parsed elements and let parse errors reach the caller. The records loaders return without
 * change when the file is missing. Both writers build the full document from the container and
 * replace the target through a temporary file.
 */
using Assets.BelnoFen.GameEngine.Common.Extensions;
using Assets.BelnoFen.GameEngine.Common.Helpers;
using Assets.BelnoFen.GameEngine.Common.Xml;
using Assets.BelnoFen.Scripts.DataObjects;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace Assets.BelnoFen.Scripts.UI
{
	public static class SaveLoadGameObserver
	{
		public static void LoadBossrushRecordsData(string gameModsDataPath)
		{
			if (!File.Exists(gameModsDataPath))
			{
				return;
			}

			var doc = XDocument.Load(gameModsDataPath);
			var root = doc.Root;

			if (root.Element("bossrush") == null)
			{
				return;
			}

			// Reached only when a bossrush element exists. A records file without that element
			// leaves both the allowed flag and the in-memory records untouched.
			SaveGameDataContainer.BossrushAllowed = root.Element("bossrush_mode_allowed").ToInt32();

			// Each record child maps its weapon text to a parsed time, and a repeated weapon name
			// makes ToDictionary throw.
			SaveGameDataContainer.BossrushRecords = root.Element("bossrush")
				.Elements().ToDictionary(
					el => el.Element("weapon").Value,
					el => TimeSpan.Parse(el.Element("time").Value)
				);
		}

		[SuppressMessage("ReSharper", "PossibleNullReferenceException")]
		public static void LoadSavedGameData(string path)
		{
			var doc = XDocument.Load(path);
			var root = doc.Root;
			SaveGameDataContainer.CurrentNodeId = root.Element("current_node_id").ToInt32();
			SaveGameDataContainer.CompletedLevels.Clear();
			// Completed levels are stored as one string joined with semicolons, so "1;3;7" becomes
			// [1, 3, 7]. RemoveEmptyEntries turns an empty string into an empty list.
			SaveGameDataContainer.CompletedLevels.AddRange(
				root.Element("completed_levels").Value.Split(new[] { ";" }, StringSplitOptions.RemoveEmptyEntries).Select(v => int.Parse(v)).ToList());
			// Weapons and mounts are maps from name to count, and duplicate names throw.
			SaveGameDataContainer.Weapons = root.Element("weapons").Elements()
			    .ToDictionary(el => el.Element("Name").Value, el => el.Element("Count").ToInt32());
			SaveGameDataContainer.Mounts = root.Element("mounts").Elements()
				.ToDictionary(el => el.Element("Name").Value, el => el.Element("Count").ToInt32());
			SaveGameDataContainer.Gems = root.Element("gems").ToInt32();
		}

		public static void LoadSpeedrunRecordData(string gameModsDataPath)
		{
			if (!File.Exists(gameModsDataPath))
			{
				return;
			}

			var doc = XDocument.Load(gameModsDataPath);
			var root = doc.Root;

			// The speedrun element wraps a Time child. XElement.Value joins the text of all
			// descendants, so this reads the Time text, which TimeSpan.ToString wrote in a form
			// TimeSpan.Parse accepts.
			SaveGameDataContainer.SpeedRunRecord = TimeSpan.Parse(root.Element("speedrun").Value);
		}

		public static void SaveGameData(string path)
		{
			var root = new XElement("root",
				new XElement("current_node_id", SaveGameDataContainer.CurrentNodeId),
				new XElement("completed_levels", SaveGameDataContainer.CompletedLevels.GetJoinedString(";")),
				new XElement("weapons",
				    SaveGameDataContainer.Weapons.Select(
				        w => new XElement("weapon", new XElement("Name", w.Key), new XElement("Count", w.Value)))),
				new XElement("mounts",
					SaveGameDataContainer.Mounts.Select(
						m => new XElement("mount", new XElement("Name", m.Key), new XElement("Count", m.Value)))),
				new XElement("gems", SaveGameDataContainer.Gems)
			);

			var doc = new XDocument(
				new XDeclaration("1.0", "utf-8", "yes"),
				root);

			//make sure directory exists
			var directory = Path.GetDirectoryName(path);
			FileHelper.CreateDirectoryIfNotExists(directory);

			// Writing goes to a .temp file that is then moved onto the real path, so a failed write
			// leaves the existing file as it was.
			var backupPath = path + ".temp";
			doc.Save(backupPath);
			FileHelper.DeleteFileIfExists(path);
			FileHelper.MoveFile(backupPath, path, true);
		}

		public static void SaveGameModsData(string gameModsDataPath)
		{
			var root = new XElement("root",
				new XElement("speedrun", new XElement("Time", SaveGameDataContainer.SpeedRunRecord.ToString())),
				new XElement("bossrush_mode_allowed", SaveGameDataContainer.BossrushAllowed),
				new XElement("bossrush", SaveGameDataContainer.BossrushRecords.Select(
					r => new XElement("record", new XElement("weapon", r.Key), new XElement("time", r.Value.ToString())))));

			var doc = new XDocument(
				new XDeclaration("1.0", "utf-8", "yes"),
				root);

			//make sure directory exists
			var directory = Path.GetDirectoryName(gameModsDataPath);
			FileHelper.CreateDirectoryIfNotExists(directory);

			// Uses the same temp-file replacement as SaveGameData.
			var backupPath = gameModsDataPath + ".temp";
			doc.Save(backupPath);
			FileHelper.DeleteFileIfExists(gameModsDataPath);
			FileHelper.MoveFile(backupPath, gameModsDataPath, true);
		}
	}
}
