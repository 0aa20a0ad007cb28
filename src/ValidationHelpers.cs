/*
 * Static checks for a usage counter, a key checksum, a key's version tag against a version string,
 * an expiry date and a remote start date; each returns a bool, and some report failure through a
 * message or a dialog. IncrementUsageCounter consults IsValidChecksum only once the count would
 * exceed its limit. VerifyFileHash relies on ExtractVersionTag to pull the tag out of the key.
 */
using System;
using System.IO;
using System.Windows.Forms;

internal static class ValidationHelpers
{
	public static bool IncrementUsageCounter(string securityKey, string counterFilePath, int maxCount)
	{
		int num = 0;
		bool result = true;
		try
		{
			if (File.Exists(counterFilePath))
			{
				using (StreamReader streamReader = new StreamReader(counterFilePath))
				{
					num = Convert.ToInt32(streamReader.ReadToEnd().Trim());
					streamReader.Close();
				}
			}
			// The new count is written back only while it is within maxCount. Above the limit
			// nothing is written, and the result depends on the key. For example, with maxCount 3
			// and a stored 3, num becomes 4, so the key must pass. A read, parse or write
			// exception is swallowed, keeping whatever result was set so far.
			num++;
			if (num > maxCount)
			{
				if (!IsValidChecksum(securityKey))
				{
					MessageBox.Show("利用時間アップデートを失敗しました。Admin管理者権限でアプリケーションを起動してください。", "エラー", MessageBoxButtons.OK, MessageBoxIcon.Hand);
					result = false;
				}
			}
			else
			{
				using (StreamWriter streamWriter = new StreamWriter(counterFilePath, false))
				{
					streamWriter.Write(num.ToString());
					streamWriter.Flush();
					streamWriter.Close();
				}
			}
		}
		catch
		{
		}
		return result;
	}

	public static bool IsValidChecksum(string securityKey)
	{
		bool result = false;
		if (string.IsNullOrEmpty(securityKey))
		{
			return result;
		}
		string text = string.Empty;
		int i = securityKey.Length - 1;
		string text2 = string.Empty;
		// Scans from the end: the characters after the last '/' build text, and everything before
		// that slash becomes text2. With no '/', text2 stays empty and the check fails.
		for (; i >= 0; i--)
		{
			if (securityKey[i] == '/')
			{
				text2 = securityKey.Substring(0, i);
				break;
			}
			text = securityKey[i] + text;
		}
		if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(text2))
		{
			return result;
		}
		int num = 0;
		foreach (char c in text2)
		{
			num += c;
		}
		int num2 = 0;
		string text3 = num.ToString();
		foreach (char c2 in text3)
		{
			num2 += c2;
		}
		// The key passes when the part after the slash equals the sum of the prefix's char codes
		// multiplied by the sum of the char codes of that sum's decimal digits.
		if ((num * num2).ToString() == text)
		{
			result = true;
		}
		return result;
	}

	public static bool VerifyFileHash(string securityKey, string version, out string message)
	{
		bool result = true;
		message = string.Empty;
		// A key without the marker skips the version comparison and passes.
		if (!securityKey.Contains("更新No:"))
		{
			return result;
		}
		string text = ExtractVersionTag(securityKey);
		if (text != version.Replace("Ver.", string.Empty))
		{
			message = $"利用時間延長用のセキュリティキー [{text}] と テキストファイルの [{version}] が一致しておりません。";
			result = false;
		}
		return result;
	}

	public static string ExtractVersionTag(string securityKey)
	{
		string result = string.Empty;
		int num = securityKey.LastIndexOf("/");
		if (num < 0)
		{
			return result;
		}
		string text = securityKey.Substring(0, num);
		num = text.LastIndexOf("Ver.");
		if (num < 0)
		{
			return result;
		}
		// Returns the text between the last "Ver." and the last '/'; for example "xVer.12/abc"
		// gives "12".
		return text.Substring(num).Replace("Ver.", string.Empty);
	}

	public static bool CheckExpiry(DateTime expiryDate, DateTime currentDate, out string message)
	{
		bool result = true;
		message = string.Empty;
		if (currentDate > expiryDate)
		{
			result = false;
			message = "あと" + Environment.NewLine + Environment.NewLine + "利用時間延長用のセキュリティキー" + Environment.NewLine + Environment.NewLine + "を入手してください。";
		}
		return result;
	}

	public static bool CheckDateFile(DateTime currentDate, string folder, out string message)
	{
		bool result = true;
		message = string.Empty;
		if (!folder.EndsWith(Path.DirectorySeparatorChar.ToString()))
		{
			folder += Path.DirectorySeparatorChar;
		}
		string url = $"http://downloads.example/download/{folder}doc/address/admintxt.xml";
		ConfigStore2 store = new ConfigStore2(url);
		string value = store.ReadValue("/aressh/bgue", "bbd", string.Empty);
		if (string.IsNullOrEmpty(value))
		{
			return result;
		}
		// A value shorter than eight characters, or an unparseable date, is ignored and passes.
		// Otherwise the first eight characters are read as year, month and day, and a date later
		// than currentDate fails.
		if (value.Length >= 8)
		{
			try
			{
				int year = Convert.ToInt32(value.Substring(0, 4));
				int month = Convert.ToInt32(value.Substring(4, 2));
				int day = Convert.ToInt32(value.Substring(6, 2));
				DateTime t = new DateTime(year, month, day);
				if (t > currentDate)
				{
					result = false;
					message = "更新日以前のためご使用になれません。" + Environment.NewLine + Environment.NewLine + "新しく更新された場合、利用時間延長用のキーファイルも新規に入手する必要も出て参ります。";
				}
			}
			catch
			{
			}
		}
		return result;
	}
}
