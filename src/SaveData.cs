/*
 * Stores a settings record, tutorial flags and the read signposts as JSON encrypted with Rijndael.
 * Load returns a fresh record for a blank or missing path, keeps that fresh record on read or
 * decrypt errors, and then forces the current version string. Save overwrites the file.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Collections.Generic;

using Newtonsoft.Json;

using Android.Util;

namespace Ixtelio
{
	public class SaveData
	{
		public SaveData(string version)
		{
			this.SaveDataVersion = version;
			this.ReadSignpostList = new List<ReadSignpost>();
		}

		public string SaveDataVersion { get; set; }
        public bool TutorialFlag1 { get; set; }
		public bool TutorialFlag2 { get; set; }
		public List<ReadSignpost> ReadSignpostList { get; set; }
		
		/// <summary>
		/// Creates a new Rijndael instance on every access, using its default mode and padding.
		/// </summary>
		static SymmetricAlgorithm CryptLogic { get { return Rijndael.Create(); } }

		public static SaveData Load(string filePath, string version, string key, string iv)
		{
			var save = new SaveData(version);

			if (string.IsNullOrWhiteSpace(filePath))
			{
				return save;
			}
			if (!File.Exists(filePath))
			{
				return save;
			}

			var keyBytes = System.Text.UTF8Encoding.UTF8.GetBytes(key);
			var ivBytes = System.Text.UTF8Encoding.UTF8.GetBytes(iv);
			var transform = CryptLogic.CreateDecryptor(keyBytes, ivBytes);

			try
			{
				using (var fs = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
				using (var cs = new CryptoStream(fs, transform, CryptoStreamMode.Read))
				using (var sr = new StreamReader(cs))
				{
					var jsonText = sr.ReadToEnd();
					// On IOException or CryptographicException, the fresh record built above is
					// kept.
					save = JsonConvert.DeserializeObject<SaveData>(jsonText);
				}
			}
			catch (IOException e)
			{
				Console.WriteLine(e.Message);
			}
			catch (CryptographicException e)
			{
				Console.WriteLine(e.Message);
			}

			// Validate
			if (save.SaveDataVersion != version)
			{
				Console.WriteLine("SaveData version was changed.");
                save.SaveDataVersion = version;
			}

			return save;
		}

		public static void Save(SaveData data, string filePath, string key = null, string iv = null)
		{
			if (data == null || string.IsNullOrWhiteSpace(filePath))
			{
				return;
			}

			try
			{
				var keyBytes = System.Text.Encoding.UTF8.GetBytes (key);
				var ivBytes = System.Text.Encoding.UTF8.GetBytes (iv);
				var transform = CryptLogic.CreateEncryptor (keyBytes, ivBytes);
				// FileMode.Create truncates any old file. Disposing the writer first flushes
				// through the CryptoStream, which then writes the final padded block, so the
				// nesting order matters.
				using (var fs = new FileStream (filePath, FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
				using (var cs = new CryptoStream (fs, transform, CryptoStreamMode.Write))
				using (var sw = new StreamWriter (cs)) 
				{
					var jsonText = JsonConvert.SerializeObject (data);
					sw.WriteLine (jsonText);
				}
			}
			catch (IOException e)
			{
				Console.WriteLine(e.Message);
			}
			catch (CryptographicException e)
			{
				Console.WriteLine(e.Message);
			}
		}

		public bool IsReadSignpost(int chapter, int section)
		{
			// A null list counts as nothing read.
			return this.ReadSignpostList != null ? this.ReadSignpostList.Any(_signpost => _signpost.Chapter == chapter && _signpost.Section == section) : false;
		}

		public void AddReadSignpost(int chapter, int section)
		{
			// Pairs already recorded are skipped, so each chapter and section pair appears once in
			// the list.
			if (!IsReadSignpost(chapter, section))
			{
				var signpost = new ReadSignpost()
				{
					Chapter = chapter,
					Section = section,
				};
				ReadSignpostList.Add(signpost);
			}
		}

		public class ReadSignpost
		{
            /// <summary>
            /// Json.NET uses this parameterless constructor when it rebuilds list entries.
            /// </summary>
            public ReadSignpost()
            {
            }
			public int Chapter { get; set; }
			public int Section { get; set; }
		}
	}
}
