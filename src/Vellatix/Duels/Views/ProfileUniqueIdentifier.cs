/*
 * Provides a stable per-install identifier. GetIdentifier reads the first line of a file named by
 * fileKey under Application.persistentDataPath. If the file is missing or that line is empty, it
 * generates a new GUID and writes it, so later calls return the same value.
 */
using System;
using UnityEngine;

namespace Vellatix.Duels
{
	using Debug=UnityEngine.Debug;
	using Path=System.IO.Path;
	using File=System.IO.File;
	using StreamWriter=System.IO.StreamWriter;
	using StreamReader=System.IO.StreamReader;
	
	public class ProfileUniqueIdentifier : MonoBehaviour {
		[Header("Debug")]
		public string debugAddition;
		public string fileKey = ".com.fennerel.duels.id";

		#region Public functions

		public virtual string GetIdentifier() {
			string id = LoadFromFile();
			if (string.IsNullOrEmpty(id)) {
				// Create new
				id = Generate();
				SaveToFile(id);
			}
			return id;
		}

		public virtual string GetDefaultName() {
			// The default display name is the device model name.
			return SystemInfo.deviceModel;
		}
		
		public static string Generate() {
			// This is the standard hyphenated 36-character GUID form.
			return Guid.NewGuid().ToString();
		}

		#endregion

		#region Private functions

		string LoadFromFile() {
			string filePath = Path.Combine(Application.persistentDataPath, fileKey);
			string content = null;
			if (File.Exists(filePath)) {
				StreamReader sr = new StreamReader(filePath);
				if (sr != null) {
					// Only the first line is read, which matches the single line written by
					// SaveToFile.
					content = sr.ReadLine();
					sr.Close();
				}
			}
			return content;
		}

		void SaveToFile(string id) {
			string fileName = Path.Combine(Application.persistentDataPath, fileKey);
			// File.Delete does not throw when the file is missing, so this also works on first
			// run.
			File.Delete(fileName);
			StreamWriter sw = File.CreateText(fileName);
			if (sw == null) {
				Debug.LogWarning("Opening file for writing failed: " + fileName);
				return;
			}
			sw.WriteLine(id);
			sw.Close ();
		}

		#endregion
	}
}
