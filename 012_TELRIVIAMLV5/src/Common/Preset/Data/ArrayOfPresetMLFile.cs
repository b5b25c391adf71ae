/*
 * Keeps the list of template file entries, identified by path. A path added here becomes a new
 * entry enabled by default, and a set of paths can be removed in one call. HasFile tests existence
 * through each entry's IsEqual. EnabledFiles builds a filtered list that shares the same entry
 * objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TELRIVIA.MLV5.Common.Preset.Data
{
	/// <summary>
	/// テンプレートファイル情報の一覧
	/// </summary>
	public class ArrayOfPresetMLFile : MLDataCollectionBase<PresetMLFile> 
	{
		/// <summary>
		/// 複製
		/// </summary>
		/// <returns></returns>
		public override object Clone()
		{
			ArrayOfPresetMLFile oCloneItem = new ArrayOfPresetMLFile();
			foreach(PresetMLFile oInfo in this)
			{
				oCloneItem.Add(oInfo.Clone() as PresetMLFile);
			}
			return oCloneItem;
		}
		
		/// <summary>
		/// 追加
		/// </summary>
		/// <param name="sMLFilePath"></param>
		public void Add(string sMLFilePath)
		{
			// New entries start enabled. No duplicate check is made here, so HasFile is the way to
			// test first.
			PresetMLFile oInfo = new PresetMLFile();
			oInfo.MLFilePath = sMLFilePath;
			oInfo.IsEnabled = true;
			base.Add(oInfo);
		}
		/// <summary>
		/// 削除
		/// </summary>
		/// <param name="sMLFilePathes"></param>
		public void Delete(IEnumerable<string> sMLFilePathes)
		{
			if (sMLFilePathes == null) return;
			// Matches are copied into an array before removal so the collection is not changed
			// while the Where query is still enumerating it. Every entry whose path is listed is
			// removed, duplicates included, using exact string comparison.
			PresetMLFile[] oDeleteItems = this.Where(oItem => sMLFilePathes.Contains(oItem.MLFilePath)).ToArray();
			foreach (PresetMLFile oDeleteItem in oDeleteItems)
			{
				this.Remove(oDeleteItem);
			}
		}
		
		/// <summary>
		/// 指定されたテンプレートパスが存在するかどうか
		/// </summary>
		/// <param name="sMLFilePath"></param>
		/// <returns></returns>
		public bool HasFile(string sMLFilePath)
		{
			// Existence is decided by PresetMLFile.IsEqual, so its comparison rule applies here
			// rather than the plain string match Delete uses.
			var oTargets= this.Where(oItem => oItem.IsEqual(sMLFilePath));
			return oTargets.Count() > 0;
		}
		
		/// <summary>
		/// 有効なテンプレート一覧を取得
		/// </summary>
		/// <returns></returns>
		public ArrayOfPresetMLFile EnabledFiles()
		{
			// The result holds the same PresetMLFile instances, not clones, so changing an entry
			// through it also changes this list's entry.
			ArrayOfPresetMLFile oItems = new ArrayOfPresetMLFile();
			foreach(PresetMLFile oInfo in this)
			{
				if (oInfo.IsEnabled == false) continue;
				oItems.Add(oInfo);
			}
			return oItems;
		}
	}
}
