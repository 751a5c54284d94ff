/*
 * Japanese user-facing text for buttons, screen titles, alerts, the note editor and the
 * description screens, with several arrays indexed in step with other tables.
 */
namespace Ixtelio
{
    public static class ConstString
    {
        public const string OK = "OK";
        public const string Detail = "詳細";
        public const string Edit = "編集";
        public const string Cancel = "キャンセル";
        public const string Delete = "削除";
        public const string Complete = "完了";

        public const string NoteTitle = "心のノート";
        public const string SignpostTitle = "心の道しるべ";
        public const string SignpostTitleForRecomend = "あなたへ贈る話";
        /// <summary>
        /// {0} is the section number, so section 3 reads "3話"; SignpostData.SectionData.SectionText
        /// fills it in.
        /// </summary>
        public const string SignpostSectionTextFormat = "{0}話";
        /// <summary>
        /// {0} is the chapter and {1} the section, so chapter 2, section 5 reads "第2章 5話".
        /// </summary>
        public const string SignpostChapterSectionTextFormat = "第{0}章 {1}話";
        public const string InfoTitle = "お知らせ";

		public const string EmotionSelectTitle = "「気持ち」を選ぶ";

        public const string DescriptionScreenTitle = "アプリのご説明";
        public const string DescriptionButtonTitleLater = "あとで読む";
        public const string DescriptionButtonTitleClose = "とじる";
        
        /// <summary>
        /// Built from the three title constants above, in note, signpost, info order.
        /// </summary>
        public static readonly string[] TabTitles = new string[]
        {
            ConstString.NoteTitle,
            ConstString.SignpostTitle,
            ConstString.InfoTitle,
        };

		/// <summary>
		/// Starts with Sunday, matching System.DayOfWeek where Sunday is 0, so (int)date.DayOfWeek
		/// indexes it directly.
		/// </summary>
		public static readonly string[] WeekdayStrings = new string[] { "日", "月", "火", "水", "木", "金", "土" };
		/// <summary>
		/// Eight labels in the emotion order of Const.EmotionFileNames. The question for each
		/// emotion sits at the same index in EmotioinQuestions.
		/// </summary>
		public static readonly string[] EmotionLabels = new string[] { "嬉しい", "安らぎ", "愛しい", "不安", "びっくり", "悲しい", "怖い", "怒り" };
		public static readonly string[] EmotioinQuestions = new string[] {
			"喜びを誰と共有したいのですか？",
			"穏やかな気持ちを継続するには？",
			"これからどうしていきたいですか？",
			"不安を取り除く方法は？",
			"驚きを伝えたい人は誰ですか？",
			"明日できる楽しみなことは？",
			"怖さを和らげるためにできることは？",
			"気分転換できる方法はありますか？",
		};
		public const string EditNoteUnknownFeeling = "未選択";
		/// <summary>
		/// {0} takes the page's date, e.g. "2026.12.13のあなた".
		/// </summary>
		public const string EditNoteTitleFormat = "{0}のあなた";
		public const string EditNoteTitleForCreate = "新しい１ページ";
		public const string EditNoteTitleForEdit = "過去ページの編集";

		public const string EditNoteDescriptsionForCreate = "あなたの心のノートに新しい１ページを追加します。質問に答えて気持ちを整理しましょう。";
		public const string EditNoteDescriptsionForEdit = "書き込み内容を編集します。修正したら保存ボタンを押してください。";

		public const string EditNoteSaveLabelForCreate = "保存";
		public const string EditNoteSaveLabelForEdit = "上書き保存";

		public const string EditNoteNoFeelingAlertTitle = "「気持ち」が選択されていません";
		public const string EditNoteNoFeelingAlertMessage = "あなたが選んだ「気持ち」のボタンをタッチして、「気持ち」を選択してから保存してください。";
		public const string EditNoteFeelingChangeAlertTitle = "「気持ち」を変更すると設問が変わります";
		public const string EditNoteFeelingChangeAlertMessage = "あなたの書いた内容はそのままに、3つ目の設問が「気持ち」に合わせて変わるのでお気をつけください。";
		public const string EditNoteImageChangeTitle = "今ある写真をどうしますか？";
		public const string EditNoteImageChangeChange = "写真を選び直す";
		public const string EditNoteImageChangeDelete = "写真を削除する";

		/// <summary>
		/// DescriptionTitles and DescriptionMessages have four entries each and pair up by index.
		/// </summary>
		public static readonly string[] DescriptionTitles = new string[] {
			"心を整理するノート",
			"「気持ち」を選ぼう",
            "「気持ち」を書こう",
			"「心の道しるべ」を読もう",
		};

        public static readonly string[] DescriptionMessages = new string[] {
			"うれしい気持ち、悲しい気持ち…。\n日々の様々な気持ちをノートに書き出して、心を整理しましょう。",
			"今、あなたが感じている「気持ち」に近いものを選んでください。",
			"質問に答えて今の「気持ち」を書き出して、心を整理しましょう。",
			"心の拠り所となる「心の道しるべ」も読んでみよう。悩んでいるときは、気持ちが楽になるかも。",
        };
    }
}
