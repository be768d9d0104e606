/*
 * Static helpers, mostly for build-time file work. They delete, copy and rename files and folders
 * and strip ".svn" folders. They also edit an AndroidManifest-style XML file in place: setting
 * meta-data values, replacing a ${PACKAGE_NAME} placeholder, and rewriting the scheme or host
 * inside a given activity's first intent-filter. Every XML helper loads the file, changes matching
 * attributes and saves it back, and does nothing when the file is missing. Two line-based helpers
 * read a text file into an ArrayList and append lines to a file.
 */
using UnityEngine;
using System.IO;
using System;
using System.Collections;
using UnityEngine.UI;
using System.Security.Cryptography;
using System.Xml;

public class Function {

	#region 文件管理

	//删除文件夹内所有文件 
	public static void DeleteFolder(string dir)
	{
		// Only the folder's contents are removed, never the folder itself.
		foreach (string d in Directory.GetFileSystemEntries(dir))
		{
			// The "svn" test is a substring check on the full path. If dir's own path contains
			// "svn", every entry is skipped.
			if (File.Exists(d))
			{
                // Any entry whose path contains "svn" is skipped; the entries after it are still
                // deleted.
                if (d.Contains("svn"))
                    continue;//不删除SVN文件
                FileInfo fi = new FileInfo(d);
				// Read-only is cleared first because File.Delete cannot remove a read-only file.
				if (fi.Attributes.ToString().IndexOf("ReadOnly") != -1)
					fi.Attributes = FileAttributes.Normal;

				File.Delete(d); //直接删除其中的文件 
			}
			else
			{
                
                // A skipped folder is left whole, with none of its contents removed.
                if (d.Contains("svn"))
                    continue;//不删除SVN文件
                DirectoryInfo d1 = new DirectoryInfo(d);
				if (d1.GetFileSystemInfos().Length != 0)
				{
					DeleteFolder(d1.FullName); ////递归删除子文件夹 
				}
				// This is a non-recursive delete, so it throws IOException if the subfolder still
				// holds skipped svn entries.
				Directory.Delete(d); //删除已空文件夹 
			}
		}
	}

    //删除文件
    public static void DeleteFile(string fileNameDir) {
		Debug.Log (fileNameDir);
        // A missing file is ignored quietly; only the path is logged.
        if (File.Exists(fileNameDir)) {
			Debug.Log ("DeleteFile");
            FileInfo fi = new FileInfo(fileNameDir);
            if (fi.Attributes.ToString().IndexOf("ReadOnly") != -1)
                fi.Attributes = FileAttributes.Normal;

            File.Delete(fileNameDir); //直接删除其中的文件 
        }
    }

    //找到所有的SVN标记
    public static void FindAllSVNFolder(string path){
        string[] dirs = Directory.GetDirectories(path);
        foreach (string dir in dirs)
        {
            // Recursion runs before the check, so a folder's descendants are handled first, then
            // the folder itself if its name ends in ".svn".
            FindAllSVNFolder(dir);
            if (dir.EndsWith(".svn"))
            {
                DirectoryInfo di = new DirectoryInfo(dir);
                // Only the folder's own attributes are reset; files inside keep theirs when the
                // recursive delete runs.
                di.Attributes = FileAttributes.Normal;
                Directory.Delete(dir, true);
                Debug.Log(dir);
            }
        }
    }
    //文件拷贝
    public static void CopyDirectory(string sourcePath, string destinationPath)
    {
        DirectoryInfo info = new DirectoryInfo(sourcePath);
        // Creating an existing folder is harmless, so copying into an existing tree works for
        // folders.
        Directory.CreateDirectory(destinationPath);
        foreach (FileSystemInfo fsi in info.GetFileSystemInfos())
        {
            String destName = Path.Combine(destinationPath, fsi.Name);
            
            // File.Copy is called without overwrite, so an existing destination file throws and
            // stops the copy part-way.
            if (fsi is System.IO.FileInfo)          //如果是文件，复制文件
                File.Copy(fsi.FullName, destName);
            else                                   //如果是文件夹，新建文件夹，递归
            {
                Directory.CreateDirectory(destName);
                CopyDirectory(fsi.FullName, destName);
            }
        }
    }
    //文件夹重命名
    public static void RenameDirectory(string sourcePath, string newPath)
    {
        try
        {
            // Failures are only logged, so callers cannot tell whether the move happened.
            Directory.Move(sourcePath, newPath);
        }
        catch (Exception ex)
        {
            Debug.Log(ex.Message);
        }
    }
    public static void CopyFile(string sourcePath, string destinationPath) {
        // A missing source is ignored. An existing destination throws, because overwrite is not
        // requested.
        if (File.Exists(sourcePath))
        {
            File.Copy(sourcePath, destinationPath);
        }
    }
	//修改xml文件
	public static void UpdateXMLMetaData(string xmlPath, string searchName, string changeValue)
    {
		if (File.Exists(xmlPath))
        {
			//在SDK项目中的AndroidManifest.xml
			XmlDocument doc = new XmlDocument();
			// With no resolver, external DTDs and entities are not fetched when the file loads.
			doc.XmlResolver = null;
			doc.Load(xmlPath);
			// Every meta-data element whose android:name equals searchName gets the new value, not
			// just the first.
			foreach (XmlElement item in doc.GetElementsByTagName("meta-data"))
			{
				if (item.GetAttribute("android:name") == searchName) {
					item.SetAttribute("android:value", changeValue);
				}
			}
			doc.Save(xmlPath);
		}
	}
    //修改Scheme 为包名
    //${PACKAGE_NAME}
	public static void UpdateXMLPackageName(string xmlPath, string packageName)
    {
        // The placeholder is replaced wherever it appears inside the value. For example,
        // authorities "${PACKAGE_NAME}.fileprovider" with "com.a.b" becomes
        // "com.a.b.fileprovider".
        string changeTag = "${PACKAGE_NAME}";
		if (File.Exists(xmlPath))
        {
			//在SDK项目中的AndroidManifest.xml
			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;
			doc.Load(xmlPath);
			// GetAttribute returns "" for a missing attribute, so Contains fails and no new
			// attribute is added.
			foreach (XmlElement item in doc.GetElementsByTagName("data")) {
				string scheme = item.GetAttribute ("android:scheme");
				if (scheme.Contains (changeTag)) {
					item.SetAttribute ("android:scheme",scheme.Replace(changeTag, packageName));
				}

				string host = item.GetAttribute ("android:host");
				if (host.Contains (changeTag)) {
					item.SetAttribute ("android:host", host.Replace(changeTag, packageName));
				}
			}
			foreach (XmlElement item in doc.GetElementsByTagName("provider")) {
				string authorities = item.GetAttribute ("android:authorities");
				if (authorities.Contains (changeTag)) {
					item.SetAttribute ("android:authorities", authorities.Replace(changeTag, packageName));
				}
				string process = item.GetAttribute ("android:process");
				if (process.Contains (changeTag)) {
					item.SetAttribute ("android:process", process.Replace(changeTag, packageName));
				}
				string writePermission = item.GetAttribute ("android:writePermission");
				if (writePermission.Contains (changeTag)) {
					item.SetAttribute ("android:writePermission", writePermission.Replace(changeTag, packageName));
				}
			}
			foreach (XmlElement item in doc.GetElementsByTagName("service")) {
				string process = item.GetAttribute ("android:process");
				if (process.Contains (changeTag)) {
					item.SetAttribute ("android:process", process.Replace(changeTag, packageName));
				}
			}
			foreach (XmlElement item in doc.GetElementsByTagName("action")) {
				string name = item.GetAttribute ("android:name");
				if (name.Contains (changeTag)) {
					item.SetAttribute ("android:name", name.Replace(changeTag, packageName));
				}
			}
			foreach (XmlElement item in doc.GetElementsByTagName("activity"))
			{
				string taskAffinity = item.GetAttribute ("android:taskAffinity");
				if (taskAffinity.Contains (changeTag)) {
					item.SetAttribute ("android:taskAffinity", taskAffinity.Replace(changeTag, packageName));
				}
				string name = item.GetAttribute ("android:name");
				if (name.Contains (changeTag)) {
					item.SetAttribute ("android:name", name.Replace(changeTag, packageName));
				}
			}
			foreach (XmlElement item in doc.GetElementsByTagName("uses-permission"))
			{
				string name = item.GetAttribute ("android:name");
				if (name.Contains (changeTag)) {
					item.SetAttribute ("android:name", name.Replace(changeTag, packageName));
				}
			}
			foreach (XmlElement item in doc.GetElementsByTagName("permission"))
			{
				string name = item.GetAttribute ("android:name");
				if (name.Contains (changeTag)) {
					item.SetAttribute ("android:name", name.Replace(changeTag, packageName));
				}
			}
			doc.Save(xmlPath);
		}
	}
    public static void UpdateUmengShareQQKey(string xmlPath, string qqKey)
    {
        string srchStr = "com.umeng.qq.tencent.AuthActivity";
        if (File.Exists(xmlPath))
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(xmlPath);
            // The path is relative to the document, so it finds only activity elements under
            // manifest/application.
            XmlNodeList activities = doc.SelectNodes("manifest/application/activity");
            foreach (XmlElement item in activities)
            {
                String val = item.GetAttribute("android:name");
                if (val.Contains(srchStr))
                {
                    //修改<qq_id>为QQ_KEY
                    XmlNodeList intentNode = item.SelectNodes("intent-filter[1]/*");
                    // Only the children of the first intent-filter are visited. For example, a
                    // scheme of "tencent" with qqKey "123" is replaced whole by "tencent123".
                    foreach (XmlElement intentItem in intentNode)
                    {
                        String schemeVal = intentItem.GetAttribute("android:scheme");
                        if (schemeVal.Contains("tencent"))
                        {
                            intentItem.SetAttribute("android:scheme", "tencent" + qqKey);
                        }
                    }
                }
            }
            doc.Save(xmlPath);
        }
    }
    public static void UpdateCcpayGameId(string xmlPath, string gameId)
    {
        string srchStr = "com.lion.ccpay.app.user.QQPayActivity";
        if (File.Exists(xmlPath))
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(xmlPath);
            XmlNodeList activities = doc.SelectNodes("manifest/application/activity");
            foreach (XmlElement item in activities)
            {
                String val = item.GetAttribute("android:name");
                if (val.Contains(srchStr))
                {
                    XmlNodeList intentNode = item.SelectNodes("intent-filter[1]/*");
                    foreach (XmlElement intentItem in intentNode)
                    {
                        String schemeVal = intentItem.GetAttribute("android:scheme");
                        if (schemeVal.Contains("qqPay"))
                        {
                            // The whole scheme is replaced. "qqPay" with gameId "42" becomes
                            // "qqPay42".
                            intentItem.SetAttribute("android:scheme", "qqPay" + gameId);
                        }
                    }
                }
            }
            doc.Save(xmlPath);
        }
    }
    public static void UpdateYYBQQPayId(string xmlPath, string qqId)
    {
        string srchStr = "com.tencent.tauth.AuthActivity";
        if (File.Exists(xmlPath))
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(xmlPath);
            XmlNodeList activities = doc.SelectNodes("manifest/application/activity");
            foreach (XmlElement item in activities)
            {
                String val = item.GetAttribute("android:name");
                if (val.Contains(srchStr))
                {
                    //修改<qq_id>为QQ_KEY
                    XmlNodeList intentNode = item.SelectNodes("intent-filter[1]/*");
                    foreach (XmlElement intentItem in intentNode)
                    {
                        String schemeVal = intentItem.GetAttribute("android:scheme");
                        if (schemeVal.Contains("tencent"))
                        {
                            // Same rule as the Umeng helper, but it matches a different activity
                            // name.
                            intentItem.SetAttribute("android:scheme", "tencent" + qqId);
                        }
                    }
                }
            }
            doc.Save(xmlPath);
        }

    }
    public static void UpdateYYBWeixinPayId(string xmlPath, string weixinId)
    {
        string srchStr = ".wxapi.YYBWXEntryActivity";
        if (File.Exists(xmlPath))
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(xmlPath);
            XmlNodeList activities = doc.SelectNodes("manifest/application/activity");
            foreach (XmlElement item in activities)
            {
                String val = item.GetAttribute("android:name");
                if (val.Contains(srchStr))
                {
                    XmlNodeList intentNode = item.SelectNodes("intent-filter[1]/*");
                    foreach (XmlElement intentItem in intentNode)
                    {
                        String schemeVal = intentItem.GetAttribute("android:scheme");
                        if (schemeVal.Contains("wx"))
                        {
                            // Here the scheme is set to weixinId alone, with no prefix added.
                            intentItem.SetAttribute("android:scheme", weixinId);
                        }
                    }
                }
            }
            doc.Save(xmlPath);
        }
    }
	public static void UpdateQihooAppKey(string xmlPath, string appKey)
	{
		string srchStr = "com.qihoo.gamecenter.sdk.activity.QhDeepLinkActivity";
		if (File.Exists(xmlPath))
		{
			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;
			doc.Load(xmlPath);
			XmlNodeList activities = doc.SelectNodes("manifest/application/activity");
			foreach (XmlElement item in activities)
			{
				String val = item.GetAttribute("android:name");
				if (val.Contains(srchStr))
				{
					XmlNodeList intentNode = item.SelectNodes("intent-filter[1]/*");
					foreach (XmlElement intentItem in intentNode)
					{
						String schemeVal = intentItem.GetAttribute("android:scheme");
                        if (schemeVal.Contains("qihoosdkgame"))
						{
                            // The scheme only selects the element; it is the android:host of that
                            // same element that receives appKey.
                            intentItem.SetAttribute("android:host", appKey);
						}
					}
				}
			}
			doc.Save(xmlPath);
		}
	}
	public static void UpdateDownjoyAppId(string xmlPath, string appId)
	{
		string srchStr = "com.downjoy.activity.SdkActivity";
		if (File.Exists(xmlPath))
		{
			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;
			doc.Load(xmlPath);
			XmlNodeList activities = doc.SelectNodes("manifest/application/activity");
			foreach (XmlElement item in activities)
			{
				String val = item.GetAttribute("android:name");
				if (val.Contains(srchStr))
				{
					XmlNodeList intentNode = item.SelectNodes("intent-filter[1]/*");
					foreach (XmlElement intentItem in intentNode)
					{
						String schemeVal = intentItem.GetAttribute("android:scheme");
						if (schemeVal.Contains("dcnspsdk"))
						{
							// For example, appId "7" sets the scheme to "dcnspsdk7".
							intentItem.SetAttribute("android:scheme", "dcnspsdk" + appId);
						}
					}
				}
			}
			doc.Save(xmlPath);
		}
	}
    #endregion


    #region Load data

    static public ArrayList LoadFile(string path, string name)
    {
        StreamReader sr = null;
        try
        {
            // On an open failure the error is logged and null is returned, so callers must check
            // for null.
            sr = File.OpenText(path + "//" + name);
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
            return null;
        }
        string line;
        ArrayList arrlist = new ArrayList();
        // Lines are stored without their terminators. An empty file gives an empty list, not null.
        while ((line = sr.ReadLine()) != null)
        {
            arrlist.Add(line);
        }
        sr.Close();
        sr.Dispose();
        return arrlist;
    }

    static public void CreateFile(string path, string name, string info)
    {
        StreamWriter sw;
        // If the file is new it is created; otherwise text is appended, so repeated calls add
        // lines.
        FileInfo t = new FileInfo(path + "//" + name);
        if (!t.Exists)
        {
            sw = t.CreateText();
        }
        else
        {
            sw = t.AppendText();
        }
        // WriteLine adds a line terminator, so LoadFile reads back each call's info as its own
        // line when info has no newlines.
        sw.WriteLine(info);
        sw.Close();
        sw.Dispose();
    }

	#endregion
}
