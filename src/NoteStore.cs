/*
 * Defines a diary note row stored through SQLite. Only the plain get/set properties are persisted.
 * Every [Ignore] property is derived from them, mapping the stored emotion number and the date to
 * labels, file names and question text through tables indexed by emotion. An Unknown emotion falls
 * back to Peace for labels, icons and questions.
 */
using System;
using SQLite;


namespace Ixtelio
{
    /// <summary>
    /// Values from Joy = 0 to Anger = 7 index the emotion tables, so the member order must match
    /// theirs. The properties below guard against using Unknown (-1) as an index.
    /// </summary>
    public enum EmotionType
    {
        Unknown = -1,
        Joy,     //嬉しい
        Peace,   //穏やか
        Love,    //愛しい
        Anxiety, //不安
        Surprise,//驚愕
        Sadness, //悲哀
        Fear,    //恐怖
        Anger,   //激怒
    }

    public class NoteItem : TableEntity
    {
        public const int DefaultEmotionTypeInt = (int)EmotionType.Peace;

        /// <summary>
        /// The parameterless constructor leaves EmotionType Unknown, so IsValid is false until an
        /// emotion is set. Date is still stamped with the current time.
        /// </summary>
        public NoteItem() : this(EmotionType.Unknown, string.Empty, string.Empty, string.Empty, false) { }

        public NoteItem(EmotionType emotionType, string answer0, string answer1, string answer2, bool hasImage)
        {
            EmotionType = emotionType;
            Date = DateTime.Now;
            Answer0 = answer0;
            Answer1 = answer1;
            Answer2 = answer2;
            HasImage = hasImage;
        }

        public static EmotionType DefaultEmotionType { get { return EmotionType.Peace; } }

        public NoteItem Clone()
        {
            // Copies EmotionTypeInt so the stored number carries over unchanged. The initializer
            // runs after the constructor, so it overwrites the freshly stamped Date with the
            // source's.
            return new NoteItem()
            {
                Id = this.Id,
                EmotionTypeInt = this.EmotionTypeInt,
                Date = this.Date,
                Answer0 = this.Answer0,
                Answer1 = this.Answer1,
                Answer2 = this.Answer2,
                HasImage = this.HasImage,
            };
        }

        public int EmotionTypeInt { get; set; }
        public DateTime Date { get; set; }
        public string Answer0 { get; set; }
        public string Answer1 { get; set; }
        public string Answer2 { get; set; }
        public bool HasImage { get; set; }

        /// <summary>
        /// SQLite stores EmotionTypeInt; this property only casts to and from it, so it is kept out
        /// of the table.
        /// </summary>
        [Ignore]
        public EmotionType EmotionType
        {
            set
            {
                EmotionTypeInt = (int)value;
            }
            get
            {
                return (EmotionType)EmotionTypeInt;
            }
        }

        [Ignore]
        public string YearMonthString { get { return Date.ToString("yyyy.MM"); } }

        [Ignore]
        public string DayString { get { return Date.ToString("dd");  } }

        /// <summary>
        /// Indexes the weekday table by DayOfWeek, where Sunday is 0, and appends 曜日.
        /// </summary>
        [Ignore]
        public string WeekdayString { get { return String.Format("{0}曜日", ConstString.WeekdayStrings[(int)Date.DayOfWeek]); } }

        [Ignore]
        public string EmotionLabel { get { return (EmotionType == EmotionType.Unknown) ? ConstString.EmotionLabels[DefaultEmotionTypeInt] : ConstString.EmotionLabels[EmotionTypeInt]; } }

        [Ignore]
        public string EmotionFileName {
            get
            {
                return (EmotionType == EmotionType.Unknown) ? Const.EmotionFileNames[(int)DefaultEmotionType] : Const.EmotionFileNames[EmotionTypeInt]; 
            }
        }

        [Ignore]
        public string EmotionBGFileName {
            get
            {
                // Unknown uses Const.Bg1FileName rather than the default emotion's entry in
                // EmotionBGFileNames.
                return (EmotionType == EmotionType.Unknown) ? Const.Bg1FileName : Const.EmotionBGFileNames[EmotionTypeInt];
            }
        }

        [Ignore]
        public string EmotionQuestion { get { return (EmotionType == EmotionType.Unknown) ? BuildEmotionQuestion(DefaultEmotionType) : BuildEmotionQuestion(EmotionType); } }

        [Ignore]
        public bool IsValid { get { return (EmotionType != EmotionType.Unknown); } }

        [Ignore]
        public string ImageFilePath { get { return CommonPath.BuildNoteImageFilePath(Id); } }

        /// <summary>
        /// Always numbers the question 3; for Sadness (5) it gives "3. " followed by entry 5 of the
        /// question table.
        /// </summary>
        public static string BuildEmotionQuestion(EmotionType type) { return string.Format("{0}. {1}", 3, ConstString.EmotioinQuestions[(int)type]); }
    }
}
