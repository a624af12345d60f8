/*
 * Stores strings and byte arrays as files named by id under persistentDataPath/Data, and the
 * factory hands out this file-based repository. Every operation creates the Data folder if it is
 * missing. Read failures are logged, then return an empty string or null. Write and delete
 * failures are logged and not thrown, so callers never see an exception from file access.
 */
using UnityEngine;
using Domain;
using System.IO;
using System;
using Common;
using System.Text;

public class UnityRepositoryFactory : LocalRepositoryFactory {
	/// <summary>
	/// A new repository is returned on each call. It holds no state, so instances are
	/// interchangeable.
	/// </summary>
	public override IStringRepository GetStringRepository() {
		return new UnityStringRepository();
	}
}
public class UnityStringRepository : IStringRepository {
	protected const string EDITOR_PREFIX = "Editor";

	public string Load(string id)
	{
		// An empty id returns an empty string without touching the disk.
		if (string.IsNullOrEmpty(id)) {
			return string.Empty;
		}
		
		string path = Application.persistentDataPath + "/Data";
		
		if (!Directory.Exists(path)) {
			Directory.CreateDirectory(path);
		}
		
		string file = path + "/" + GetFullId(id);

		try {
			// A missing or unreadable file ends in the catch and returns an empty string, just as
			// an empty file would.
			return File.ReadAllText(file, Encoding.UTF8);
		} catch (Exception ex) {
			Debug.Log("Load pref exception: " + ex.Message);
		}

		return string.Empty;
	}

	public byte[] LoadBytes(string id) {
		// An empty id returns null without touching the disk.
		if (string.IsNullOrEmpty(id)) {
			return null;
		}
		
		string path = Application.persistentDataPath + "/Data";
		
		if (!Directory.Exists(path)) {
			Directory.CreateDirectory(path);
		}
		
		string file = path + "/" + GetFullId(id);
		
		try {
			return File.ReadAllBytes(file);
		} catch (Exception ex) {
			Debug.Log("Load pref exception: " + ex.Message);
		}
		
		return null;
	}

	public void Save(string id, string val) {
		if (string.IsNullOrEmpty(id)) {
			return;
		}
		
		string path = Application.persistentDataPath + "/Data";
		
		if (!Directory.Exists(path)) {
			Directory.CreateDirectory(path);
		}

		string file = path + "/" + GetFullId(id);

		try {
			// An existing file is overwritten.
			File.WriteAllText(file, val, Encoding.UTF8);
		} catch (Exception ex) {
			Debug.Log("PlayerprefSave " + ex.Message);
		}
	}

	public void SaveBytes(string id, byte[] val) {
		// Null bytes skip the write and leave any existing file unchanged.
		if (val == null) {
			return;
		}
		
		string path = Application.persistentDataPath + "/Data";
		
		if (!Directory.Exists(path)) {
			Directory.CreateDirectory(path);
		}
		
		string file = path + "/" + GetFullId(id);
		
		try {
			File.WriteAllBytes(file, val);
		} catch (Exception ex) {
			Debug.Log("PlayerprefSave " + ex.Message);
		}
	}

	public void Delete(string id) {
		if (string.IsNullOrEmpty(id)) {
			return;
		}
		
		string path = Application.persistentDataPath + "/Data";
		
		if (!Directory.Exists(path)) {
			Directory.CreateDirectory(path);
		}
		
		string file = path + "/" + GetFullId(id);
		
		try {
			// File.Delete does not throw when the file is absent, so deleting an unknown id is a
			// no-op.
			File.Delete(file);
		} catch (Exception ex) {
			Debug.Log("Delete error: " + ex.Message);
		}
	}

	/// <summary>
	/// Both branches return the id as given, so the file name equals the id.
	/// </summary>
	protected string GetFullId(string id) {
		if (string.IsNullOrEmpty(id)) {
			return id;
		}
		
		return id;
	}
}
