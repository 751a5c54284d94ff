/*
 * Holds the signpost stories as chapters and sections read from a JSON asset. FromFile reads the
 * text and FromText deserializes it. FromText then sorts the flat Sections list by chapter and
 * section and gives each chapter an array of its own sections. Lookups work by chapter and section
 * numbers, or by position within a chapter. Previous and next steps walk the flat list, so they
 * cross chapter boundaries.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Newtonsoft.Json;
using System.IO;

namespace Ixtelio
{
	public class SignpostData
	{
        /// <summary>
        /// 章データ型
        /// </summary>
        public class ChapterData
        {
			/// <summary>
			/// 章。
			/// </summary>
			public int Chapter { get; set; }
			/// <summary>
			/// タイトル。
			/// </summary>
			public string Title { get; set; }

			/// <summary>
			/// 節データ。
			/// </summary>
			public SectionData[] Sections { get; set; }
        }

        /// <summary>
        /// 節データ型
        /// </summary>
        public class SectionData
        {
			/// <summary>
			/// 章。
			/// </summary>
			public int Chapter { get; set; }
			/// <summary>
			/// 節。
			/// </summary>
			public int Section { get; set; }
			/// <summary>
			/// 対応感情ID。
			/// </summary>
			public int EmotionID { get; set; }
			/// <summary>
			/// タイトル。
			/// </summary>
			public string Title { get; set; }
			/// <summary>
			/// テキスト。
			/// </summary>
			public string Text { get; set; }
			/// <summary>
			/// 音声ファイル名。
			/// </summary>
			public string FileName { get; set; }

			/// <summary>
			/// 表示用章節テキスト
			/// </summary>
            public string SectionText { get { return string.Format(ConstString.SignpostSectionTextFormat, this.Section); } }
			/// <summary>
			/// 表示用章節テキスト
			/// </summary>
            public string ChapterSectionText { get { return string.Format(ConstString.SignpostChapterSectionTextFormat, this.Chapter, this.Section); } }
        }

        public SignpostData()
		{
		}

        /// <summary>
        /// Chapters in JSON order; each entry's Sections array is rebuilt in FromText rather than
        /// taken from the file.
        /// </summary>
        public List<ChapterData> Chapters { get; set; }
        /// <summary>
        /// Flat list of every section, sorted in FromText; its order defines what counts as
        /// previous and next.
        /// </summary>
        public List<SectionData> Sections { get; set; }
        
        public int ChapterCount()
        {
            // SignpostTableModel treats 1 up to this count as chapter numbers.
            return this.Chapters.Count;
        }
        public int SectionCount(int chapter)
        {
			// Filters by chapter number, so a number with no sections gives 0.
			return this.Sections.Where(_section => _section.Chapter == chapter).Count();
        }
        public ChapterData FindChapter(int chapter)
        {
            return this.Chapters.FirstOrDefault(_chapter => _chapter.Chapter == chapter);
        }
        /// <summary>
        /// chapter is a number and index is a 0-based position in that chapter's sorted array. If
        /// chapter 2 has sections 1, 2 and 4, index 2 gives section 4. Returns null when the
        /// chapter is missing or the index is past the end.
        /// </summary>
        public SectionData FindSectionByIndex(int chapter, int index)
        {
            var chapterData = this.FindChapter(chapter);
            return chapterData != null && index < chapterData.Sections.Length ? chapterData.Sections[index] : null;
        }
        public SectionData FindSectionByNumber(int chapter, int section)
        {
			return this.Sections.FirstOrDefault (_section => _section.Chapter == chapter && _section.Section == section);
        }
        public SectionData GetPrevSection(SectionData data)
        {
            return GetRelativeSection(data, -1);
        }
        public SectionData GetNextSection(SectionData data)
        {
            return GetRelativeSection(data, 1);
        }
        /// <summary>
        /// SectionData does not override Equals, so Contains and IndexOf match by reference, and
        /// data must be an object from this list. Moving crosses chapters: with sections 1-1, 1-2
        /// and 2-1, the section after 1-2 is 2-1. Returns null at either end.
        /// </summary>
        SectionData GetRelativeSection(SectionData data, int relativeIndex)
        {
            if (data == null)
            {
                return null;
            }
            if (!this.Sections.Contains(data))
            {
                return null;
            }
            var index = this.Sections.IndexOf(data) + relativeIndex;
            if (index < 0 || index >= this.Sections.Count)
            {
                return null;
            }
            return this.Sections[index];
        }
        /// <summary>
        /// Next() is never negative, so the modulo gives an index from 0 to count - 1 among the
        /// sections whose EmotionID equals the enum value.
        /// </summary>
        public SectionData GetRandomSection(EmotionType emotion)
        {
            var list = this.Sections.Where(_section => _section.EmotionID == (int)emotion).ToList();
            var index = new Random().Next() % list.Count;
            return list[index];
        }
        public bool HasPrevSection(SectionData data)
        {
            return HasRelativeSection(data, -1);
        }
        public bool HasNextSection(SectionData data)
        {
            return HasRelativeSection(data, 1);
        }
        /// <summary>
        /// Runs the same checks as GetRelativeSection, so each Has method is true exactly when the
        /// matching Get method would return a section.
        /// </summary>
        bool HasRelativeSection(SectionData data, int relativeIndex)
        {
            if (data == null)
            {
                return false;
            }
            if (!this.Sections.Contains(data))
            {
                return false;
            }
            var index = this.Sections.IndexOf(data) + relativeIndex;
            if (index < 0 || index >= this.Sections.Count)
            {
                return false;
            }
            return true;
        }

		// ファイルからJSONオブジェクトを作成
		public static SignpostData FromFile(string path)
		{
			// ファイル読み込み
			var jsonText = "";
			// Only IOException is caught; in that case jsonText stays empty and FromText returns
			// null.
			try
			{
				jsonText = FileUtility.ReadAllText(path);
			}
			catch (IOException e)
			{
				Console.WriteLine("Failed : json file couldn't read : " + e.Message);
			}

			// JSONObjectをファイルから作る
			return SignpostData.FromText(jsonText);
		}

		// 文字列からJSONオブジェクトを作成
		static SignpostData FromText(string jsonText)
		{
			// 文字列が存在しない場合
			if (string.IsNullOrWhiteSpace(jsonText))
			{
				// 何もしない (Null)
				return null;
			}

			// Stays null if Json.NET throws, so a malformed file gives null rather than an
			// exception.
			var data = default (SignpostData);

			// JSONオブジェクトを作成
			try {
                // Json.Netで読み込み。
                data = JsonConvert.DeserializeObject<SignpostData>(jsonText);
			}
			catch(JsonException e) {
				Console.WriteLine ("Exception occured : " + e.Message);
			}

			if(data == null)
			{
				return null;
			}

			// 章節順で並び替え
			// JSONからDeserializeするとオブジェクトの宣言順にされるので。
			data.Sections = data.Sections.OrderBy (_section => _section.Chapter)
				.ThenBy (_section => _section.Section)
				.ToList ();

			// 章ごとに節の配列を作成
			foreach(var chapter in data.Chapters)
			{
				// Each chapter's array is the part of the sorted list with its chapter number,
				// ordered by section number. A chapter with no sections gets an empty array.
				chapter.Sections = data.Sections
					.Where (_section => _section.Chapter == chapter.Chapter)
					.OrderBy (_section => _section.Section)
					.ToArray ();
			}

			return data;
		}
	}
}
