/*
 * Single access point for app state. A process-wide instance, created when the class is first
 * used, loads the encrypted settings file, opens the note database and reads the signpost JSON.
 * Setting changes are written to disk at once. Note calls pass straight to the database, while the
 * two emotion queries scan every note in memory.
 */
using System;
using System.Security.Cryptography;


namespace Ixtelio
{
    public class DataManager
    {
        /// <summary>
        /// The UTF-8 bytes of these strings become the Rijndael key and IV in SaveData. Their byte
        /// lengths must therefore stay valid sizes: 16, 24 or 32 for the key, and 16 for the IV.
        /// </summary>
        const string CRYPT_KEY = "YOUR_32_CHARACTER_ENCRYPTION_KEY";
        const string CRYPT_IV = "YOUR_16_CHAR_IV_";

        // singleton
        static DataManager s_instance = new DataManager();

        // save data
        SaveData savedata;
		DataBase database;

        DataManager()
        {
            this.Initialize();
        }
        public static DataManager Instance
        {
            get
            {
                if (s_instance == null)
                {
					s_instance = new DataManager();
                }
                return s_instance;
            }
        }

		public SignpostData SignpostData { get; private set; }

        /// <summary>
        /// Load runs first, so savedata is set once construction ends. SignpostData ends up null if
        /// the JSON cannot be read or parsed.
        /// </summary>
        void Initialize()
        {
            this.Load();
			this.database = new DataBase(CommonPath.DataBaseFilePath);
			this.SignpostData = SignpostData.FromFile (CommonPath.SignpostJsonPath);
        }

        public void Save()
        {
            SaveData.Save(this.savedata, CommonPath.SaveDataFilePath, DataManager.CRYPT_KEY, DataManager.CRYPT_IV);
        }
        public void Load()
        {
			this.savedata = SaveData.Load(CommonPath.SaveDataFilePath, Const.SaveVersion, DataManager.CRYPT_KEY, DataManager.CRYPT_IV);
        }

        public string SaveDataVersion
        {
            get
            {
                return this.savedata.SaveDataVersion;
            }
            set
            {
                this.savedata.SaveDataVersion = value;
                // Each setter rewrites the whole settings file, so several changes mean several
                // writes.
                this.Save();
            }
        }

		public bool TutorialFlag1
		{
			get { return this.savedata.TutorialFlag1; }
			set
			{
				this.savedata.TutorialFlag1 = value;
				this.Save();
			}
		}

		public bool TutorialFlag2
		{
			get { return this.savedata.TutorialFlag2; }
			set
			{
				this.savedata.TutorialFlag2 = value;
				this.Save();
			}
		}

		public bool IsReadSignpost(int chapter, int section)
		{
			return savedata.IsReadSignpost(chapter, section);
		}
		/// <summary>
		/// Saves on every call, even when the pair was already recorded and nothing changed.
		/// </summary>
		public void AddReadSignpost(int chapter, int section)
		{
			savedata.AddReadSignpost(chapter, section);
			Save();
		}

		public int GetNoteItemCount()
		{
			return database.Count<NoteItem>();
		}
		public System.Collections.Generic.IList<NoteItem> GetNoteItems(Func<NoteItem, bool> condition = null)
		{
			// Copies the result into a new list, so callers may sort or change it freely.
			return new System.Collections.Generic.List<NoteItem>(database.GetItems<NoteItem>(condition));
		}
		public NoteItem GetNoteItem(int id)
		{
			return database.GetItem<NoteItem>(id);
		}
		public NoteItem GetNoteItem(Func<NoteItem, bool> condition = null)
		{
			return database.GetItem(condition);
		}
		public void SaveNoteItem(NoteItem item)
		{
			database.SaveItem(item);
		}
		public void DeleteNoteItem(NoteItem item)
		{
			database.DeleteItem<NoteItem>(item.Id);
		}

		/// <summary>
		/// Counts notes by EmotionTypeInt, so every stored value must be below the number of
		/// EmotionType values. The strict &lt; keeps the lowest index on a tie: counts {0, 3, 3}
		/// give type 1. With no notes the result stays Unknown.
		/// </summary>
		public EmotionType GetMostNoteType()
		{
			EmotionType result = EmotionType.Unknown;
			var values = Enum.GetValues (typeof(EmotionType));
			var counts = new int[values.Length];
			foreach (var item in GetNoteItems())
			{
				counts[item.EmotionTypeInt]++;
			}
			int maxValue = 0;
			for(int i = 0; i < counts.Length; i++)
			{
				if (maxValue < counts[i])
				{
					maxValue = counts[i];
					result = (EmotionType)i;
				}
			}
			return result;
		}
		/// <summary>
		/// The strict &gt; keeps the first note met when dates tie. With no notes, Unknown is
		/// returned.
		/// </summary>
		public EmotionType GetNewestNoteType()
		{
            var date = DateTime.MinValue;
            var emotionType = EmotionType.Unknown;
			foreach (var item in GetNoteItems())
            {
                if (item.Date > date)
                {
                    date = item.Date;
                    emotionType = item.EmotionType;
                }
			}
            return emotionType;
		}
    }
}
