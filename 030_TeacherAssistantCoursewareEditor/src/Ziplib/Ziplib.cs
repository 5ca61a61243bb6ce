/*
 * Packs a courseware folder into an uncompressed, password-protected zip and unpacks such
 * archives, with helpers that read the folder's manifest to decide which resource files go in.
 * ZipFileDictory gets the file list through GetExistFileName and hands it to the recursive
 * ZipFileDirectory. ZipFileDirectory writes each folder's directory entry before that folder's
 * files, so UnZip can create parent folders first. Entry names start with the zipped folder's own
 * name, and both UnZip and GetCoursewareIDFromEdux depend on that first path segment.
 * ThreadBreakFlags is shared static state that lets another thread halt a filtered zip between
 * chunks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Policy;
using System.Threading;
using System.Xml.Linq;
using ICSharpCode.SharpZipLib.Checksum;
using ICSharpCode.SharpZipLib.Zip;
using TeacherAssistant.CoursewareEditor;
using TeacherAssistant.CoursewareEditor.CommonUtils.Logger;
using TeacherAssistant.CoursewareEditor.Core;
using TeacherAssistant.CoursewareEditor.PageManager;
using Quanevel.Common.Utility;

namespace TeacherAssistant.CoursewareEditor.SaveAndLoad.Ziplib
{
	/// <summary>
	/// 压缩类
	/// </summary>
	public class Ziplib
	{
		/// <summary>
		/// Per-thread run flag read by the filtered ZipFileDirectory. A missing key or true lets
		/// zipping go on, while false stops it and makes the call return false. It must be assigned
		/// before a non-null thread is passed, because the lookups call ContainsKey on it directly.
		/// </summary>
		public static Dictionary<Thread, bool> ThreadBreakFlags { get; set; }

		/// <summary>
		/// 递归遍历目录，且判断是否被打断
		/// </summary>
		/// <param name="FolderToZip"></param>
		/// <param name="s"></param>
		/// <param name="ParentFolderName"></param>
		///  <param name="FileList"></param>
		/// <param name="flag">是否进行归档检查</param>
		/// <param name="thread">线程，控制线程停止</param>
		/// <returns></returns>
		private static bool ZipFileDirectory(string FolderToZip, ZipOutputStream s, string ParentFolderName
			, List<string> FileList, bool flag, Thread thread = null)
		{
			// Writes FolderToZip and everything under it into s. When flag is true and FileList is
			// given, files in folders named Resources, TestQuestions or ReferenceMaterials are
			// written only if listed, and files in other folders are always written. Returns false
			// on a caught exception, on a stop through ThreadBreakFlags, or when a subfolder
			// fails.
			bool res = true;

			string[] folders, files;
			ZipEntry ent = null;
			FileStream fs = null;
			Crc32 crc = new Crc32();

			try
			{
				// With an empty parent, Path.Combine gives "Course/" for a folder named Course.
				// One level down the parent is "Course", so the entry becomes "Course\Resources/"
				// on Windows, a mix of separators that UnZip has to handle.
				ent = new ZipEntry(Path.Combine(ParentFolderName, Path.GetFileName(FolderToZip) + "/"));

				s.PutNextEntry(ent);
				s.Flush();

				// AutoPages gets only its directory entry; returning here skips both its files and
				// the recursion below.
				if (Path.GetFileName(FolderToZip).Equals("AutoPages"))
				{
					return true;
				}

				files = Directory.GetFiles(FolderToZip);

				//copy the files and directory and list it

				foreach (string file in files)
				{
					if (flag && FileList != null)
					{
						// The list keys differ by folder: a Resources file must appear by bare
						// name, e.g. "a.png", while the other two folders need their prefix, e.g.
						// "TestQuestions\q1.xml". These are the forms
						// GetExistFileNamesByXElementList builds.
						if ((Path.GetFileName(FolderToZip) == "Resources" && !FileList.Contains(Path.GetFileName(file)))
							|| (Path.GetFileName(FolderToZip) == "TestQuestions" && !FileList.Contains("TestQuestions\\" + Path.GetFileName(file)))
							|| (Path.GetFileName(FolderToZip) == "ReferenceMaterials" && !FileList.Contains("ReferenceMaterials\\" + Path.GetFileName(file))))
						{
							continue;
						}
					}

					//打开压缩文件
					FileHelper.ChangeReadOnlyState(file);
					fs = File.OpenRead(file);

					ent = new ZipEntry(Path.Combine(ParentFolderName, Path.GetFileName(FolderToZip) + "/" + Path.GetFileName(file)));
					ent.DateTime = DateTime.Now;
					ent.Size = fs.Length;

					s.PutNextEntry(ent);

					int sourceBytes = 2048;
					byte[] buffer = new byte[2048];
					// Reads as (thread registered) ? flag : true, so a null or unregistered thread
					// copies each file to its end. A false flag stops between 2048-byte chunks,
					// leaving the current entry cut short.
					while (thread != null && ThreadBreakFlags.ContainsKey(thread) ? ThreadBreakFlags[thread] : true) //判断条件，线程不为空且当前线程在生成资源时没被停止
					{
						sourceBytes = fs.Read(buffer, 0, buffer.Length);
						if (sourceBytes <= 0)
						{
							break;
						}
						s.Write(buffer, 0, sourceBytes);
					}

					//关闭打开的文件
					fs.Close();
					//退出循环
					if (thread != null && ThreadBreakFlags.ContainsKey(thread) && !ThreadBreakFlags[thread])
					{
						break;
					}
				}
			}
			catch (Exception er)
			{
				//退出压缩
				Log.Error(er);
				res = false;
			}
			finally
			{
				if (thread != null && ThreadBreakFlags.ContainsKey(thread) && !ThreadBreakFlags[thread])
				{
					res = false;
				}
				if (fs != null)
				{
					fs.Close();
					fs = null;
				}
				if (ent != null)
				{
					ent = null;
				}
				GC.Collect();
				GC.Collect(1);
			}

			// Runs after the try block even when it failed or was stopped. The recursion passes no
			// thread, so subfolders are not checked against ThreadBreakFlags, and a false res is
			// still returned if they succeed.
			folders = Directory.GetDirectories(FolderToZip);

			foreach (string folder in folders)
				if (!ZipFileDirectory(folder, s, Path.Combine(ParentFolderName, Path.GetFileName(FolderToZip)), FileList,flag,null))
				{
					return false;
				}
			return res;
		}

		/// <summary>
		/// 递归遍历目录
		/// </summary>
		/// <param name="FolderToZip"></param>
		/// <param name="s"></param>
		/// <param name="ParentFolderName"></param>
		/// <returns></returns>
		private static bool ZipFileDirectory(string FolderToZip, ZipOutputStream s, string ParentFolderName)
		{
			// Same walk as the overload above but without manifest filtering, the AutoPages skip
			// or stop checks, so every file in every folder is written.
			bool res = true;

			string[] folders, files;
			ZipEntry ent = null;
			FileStream fs = null;
			Crc32 crc = new Crc32();

			try
			{
				ent = new ZipEntry(Path.Combine(ParentFolderName, Path.GetFileName(FolderToZip) + "/"));

				s.PutNextEntry(ent);
				s.Flush();

				files = Directory.GetFiles(FolderToZip);

				//copy the files and directory and list it
				foreach (string file in files)
				{
					//打开压缩文件
					fs = File.OpenRead(file);

					ent = new ZipEntry(Path.Combine(ParentFolderName, Path.GetFileName(FolderToZip) + "/" + Path.GetFileName(file)));
					ent.DateTime = DateTime.Now;
					ent.Size = fs.Length;

					s.PutNextEntry(ent);

					int sourceBytes = 2048;
					byte[] buffer = new byte[2048];
					while (true)
					{
						sourceBytes = fs.Read(buffer, 0, buffer.Length);
						if (sourceBytes <= 0)
						{
							break;
						}
						s.Write(buffer, 0, sourceBytes);
					}
					//关闭打开的文件
					fs.Close();
				}

			}
			catch (Exception er)
			{
				//退出压缩
				Log.Error(er);
				res = false;
			}
			finally
			{
				if (fs != null)
				{
					fs.Close();
					fs = null;
				}
				if (ent != null)
				{
					ent = null;
				}
				GC.Collect();
				GC.Collect(1);
			}

			folders = Directory.GetDirectories(FolderToZip);

			foreach (string folder in folders)
				if (!ZipFileDirectory(folder, s, Path.Combine(ParentFolderName, Path.GetFileName(FolderToZip))))
				{
					return false;
				}
			return res;
		}

		/// <summary>
		/// 获取ZipModelBook中所有的存在文件
		/// </summary>
		/// <param name="FolderToZip">ZipModelBook模板路径</param>
		/// <param name="flag">是否兼容检查开关</param>
		/// <returns></returns>
		public static List<string> GetExistFileName(string FolderToZip, out bool flag)
		{
			// XDocument.Load throws if this manifest is absent, so filtered zipping needs it in
			// the folder's root.
			string filecManifest = FolderToZip + "\\imsmanifest.xml.manifest";
			XDocument xdoc = XDocument.Load(filecManifest);

			return GetExistFileNamesByXdocument(xdoc, out flag);
		}

		/// <summary>
		/// 获取ZipModelBook中所有的存在文件
		/// </summary>
		/// <param name="xmani">清单文档</param>
		/// <param name="flag">是否兼容检查开关</param>
		/// <returns></returns>
		public static List<string> GetExistFileNamesByXdocument(XDocument xmani, out bool flag)
		{
			flag = true;

			string ver = xmani.Root.Elements().First(x => x.Name.LocalName == "organizations")
							.Elements().First(x => x.Name.LocalName == "organization")
							.Elements().FirstOrDefault(x => x.Name.LocalName == "AppVersion").Value;

			if (ver == "1.0.0.0")
			{
				flag = false;
				return new List<string>();
			}

			// Each child of resources is passed on, and their own children carry the herf or
			// FileName attributes.
			List<XElement> elements = xmani.Root.Elements().First(x => x.Name.LocalName == "resources").Elements().ToList();

			return GetExistFileNamesByXElementList(elements);
		}

		/// <summary>
		/// 获取ZipModelBook中所有的存在文件
		/// </summary>
		/// <param name="xmani">清单元素</param>
		/// <returns></returns>
		public static List<string> GetExistFileNamesByXElement(XElement xmani)
		{
			// Matches "resources" and "resource" by full name with no namespace, unlike the
			// LocalName lookups in GetExistFileNamesByXdocument.
			List<XElement> elements = xmani.Descendants("resources").FirstOrDefault().Descendants("resource").ToList();
			return GetExistFileNamesByXElementList(elements);
		}

		/// <summary>
		/// 获取ZipModelBook中所有的存在文件
		/// </summary>
		/// <param name="xmls">资源元素列表</param>
		/// <returns></returns>
		private static List<string> GetExistFileNamesByXElementList(List<XElement> xmls)
		{
			// Builds the keys ZipFileDirectory filters on, with no duplicates. For example, herf
			// "Resources\img\a.png" gives "a.png", herf "x\TestQuestions\q1.xml" gives
			// "TestQuestions\q1.xml", and FileName "docs\b.pdf" gives "ReferenceMaterials\b.pdf".
			List<string> fileList = new List<string>();

			string filename;
			foreach (XElement element in xmls)
			{
				foreach (XElement subele in element.Elements())
				{
					filename = "";

					// Children without herf are treated as attached resources named by FileName,
					// and their keys always go under ReferenceMaterials.
					if (subele.Attribute(XName.Get("herf")) == null)
					{//Resource 
						filename = subele.Attribute(XName.Get("FileName")).Value;

						if (!string.IsNullOrEmpty(filename))
						{
							filename = "ReferenceMaterials\\" + Path.GetFileName(filename);
						}
					}
					else
					{//view 
						filename = subele.Attribute(XName.Get("herf")).Value;

						if (filename.Contains("TestQuestions\\"))
						{
							filename = "TestQuestions\\" + Path.GetFileName(filename);
						}
						else if(filename.Contains("ReferenceMaterials\\"))
						{
							filename = "ReferenceMaterials\\" + Path.GetFileName(filename);
						}
						else
						{
							filename = Path.GetFileName(filename);
						}
					}

					if (!string.IsNullOrEmpty(filename) && !fileList.Contains(filename))
					{
						fileList.Add(filename);
					}
				}
			}

			return fileList;
		}

		/// <summary>
		/// 获取ZipModelBook中所有的存在文件
		/// </summary>
		/// <param name="xmani">清单文档</param>
		/// <param name="course">课件</param>
		public static void GetExistFileNamesByXdocument(XDocument xmani, Courseware course)
		{
			// Same version check as the list overload, but the results are stored on course.
			// IsExistFileRecorded records whether a list exists, ExistFileList collects every
			// name, and ExistFilesInPage maps each page to its own names.
			string ver = xmani.Root.Elements().First(x => x.Name.LocalName == "organizations")
							.Elements().First(x => x.Name.LocalName == "organization")
							.Elements().FirstOrDefault(x => x.Name.LocalName == "AppVersion").Value;

			if (ver == "1.0.0.0")
			{
				course.CoursewareStaticList.IsExistFileRecorded = false;
				return;
			}
			course.CoursewareStaticList.IsExistFileRecorded = true;

			List<XElement> elements = xmani.Root.Elements().First(x => x.Name.LocalName == "resources").Elements().ToList();

			GetExistFileNamesByXElementList(elements, course);
		}

		/// <summary>
		/// 获取ZipModelBook中所有的存在文件
		/// </summary>
		/// <param name="xmls">资源元素列表</param>
		/// <param name="course">课件</param>
		private static void GetExistFileNamesByXElementList(List<XElement> xmls, Courseware course)
		{
			int pageId;
			foreach (XElement element in xmls)
			{
				// An identifier like "page_3" yields 3. A missing or unparsable one leaves 0, so
				// its files still join ExistFileList but are tied to no page.
				pageId = 0;
				var idAttr = element.Attribute(XName.Get("identifier"));
				if (idAttr != null)
				{
					int.TryParse(idAttr.Value.Replace("page_", ""), out pageId);
				}
				List<string> fileList = new List<string>();
				string filename;

				foreach (XElement subele in element.Elements())
				{
					filename = "";

					if (subele.Attribute(XName.Get("herf")) == null)
					{//Resource 
						filename = subele.Attribute(XName.Get("FileName")).Value;

						if (!string.IsNullOrEmpty(filename))
						{
							// Unlike the list overload, only "Resources\" is removed, so
							// "Resources\ReferenceMaterials\b.pdf" becomes
							// "ReferenceMaterials\b.pdf" and other subfolders are kept.
							filename = filename.Replace("Resources\\", "");
						}
					}
					else
					{//view 
						filename = subele.Attribute(XName.Get("herf")).Value;

						if (filename.Contains("TestQuestions\\"))
						{
							filename = "TestQuestions\\" + Path.GetFileName(filename);
						}
						else if (filename.Contains("ReferenceMaterials\\"))
						{
							// Here the whole path minus "Resources\" is kept, rather than being
							// cut to ReferenceMaterials plus the file name.
							filename = filename.Replace("Resources\\", "");
						}
						else
						{
							filename = Path.GetFileName(filename);
						}
					}

					if (!string.IsNullOrEmpty(filename) && !fileList.Contains(filename))
					{
						fileList.Add(filename);
					}
					if (!string.IsNullOrEmpty(filename) && !course.CoursewareStaticList.ExistFileList.Contains(filename))
					{
						course.CoursewareStaticList.ExistFileList.Add(filename);
					}
				}

				// pageId is 1-based: 3 maps to PageList[2], and ids above PageList.Count are
				// dropped.
				if (pageId > 0 && pageId < course.PageList.Count + 1)
				{
					course.CoursewareStaticList.ExistFilesInPage.Add(course.PageList[pageId - 1], fileList);
				}
			}
		}

		/// <summary>
		/// 压缩文件
		/// </summary>
		/// <param name="FolderToZip">要压缩的文件目录</param>
		/// <param name="ZipedFile">生成的压缩包文件路径</param>
		/// <param name="Password">设置压缩包的密码。如果没有，传入空字符串</param>
		/// <param name="IsZipEdux">是否按清单筛选要压缩的文件</param>
		/// <param name="thread">线程，控制线程停止</param>
		public static bool ZipFileDictory(string FolderToZip, string ZipedFile, string Password, bool IsZipEdux = true, Thread thread = null)
		{
			//压缩文件的密码
			Password = "ZIP_PASSWORD_PLACEHOLDER";

			// A missing source folder returns false before any zip file is created.
			if (!Directory.Exists(FolderToZip))
			{
				return false;
			}

			bool result;
			///验证兼容性           
			bool flag = false;
			/// 要压缩的资源名字
			List<string> FileList = null;
			// Only filtered mode reads the manifest. Unfiltered mode needs no manifest and ignores
			// thread.
			if (IsZipEdux)
			{
				FileList = GetExistFileName(FolderToZip, out flag);
			}
			//创建压缩文件
			ZipOutputStream s = new ZipOutputStream(File.Create(ZipedFile));
			//压缩等级
			s.SetLevel(0);
			//设置密码
			s.Password = Password;
			// Level 0 stores entries uncompressed. The password set above is the fixed value
			// assigned at the top, not the caller's argument.
			if (IsZipEdux)
			{
				//压缩文件递归遍历
				result = Ziplib.ZipFileDirectory(FolderToZip, s, "", FileList, flag, thread);
			}
			else
			{
				result = Ziplib.ZipFileDirectory(FolderToZip, s, "");
			}
			// Finish completes the archive structure before the stream is closed, whatever result
			// came back, since ZipFileDirectory catches its own exceptions.
			s.Finish();
			//关闭s
			s.Close();
			return result;

		}

		/// <summary>
		/// Checks writability by opening the file for writing and closing it at once. A missing
		/// file counts as writable, and any failure to open it, such as a lock or denied access,
		/// yields false.
		/// </summary>
		public static bool IsEduxCanReWrite(string eduxPath)
		{
			//默认能修改，则返回true
			bool isCanWrite = true;

			if (File.Exists(eduxPath))
			{
				FileStream currFileStream = null;
				try
				{
					currFileStream = new FileStream(eduxPath, FileMode.Open, FileAccess.Write);
				}
				catch (Exception err)
				{
					Log.Error("检查文件是否可写时报错，" + err.Message);
					if (currFileStream != null)
					{
						currFileStream.Close();
					}
					isCanWrite = false;
				}
				if (currFileStream == null)
				{
					isCanWrite = false;
				}
				else
				{
					currFileStream.Close();
				}
			}

			return isCanWrite;
		}

		/// <summary>
		/// 解压文件
		/// </summary>
		/// <param name="FileToUpZip">要解压的文件</param>
		/// <param name="ZipedFolder">解压到的文件夹</param>
		/// <param name="Password">密码</param>
		public static void UnZip(string FileToUpZip, string ZipedFolder, string Password)
		{
			// A missing archive returns without creating ZipedFolder.
			if (!File.Exists(FileToUpZip))
			{
				return;
			}

			//压缩文件的密码，不是密码则无法解压
			Password = "ZIP_PASSWORD_PLACEHOLDER";

			if (!Directory.Exists(ZipedFolder))
			{
				Directory.CreateDirectory(ZipedFolder);
			}

			ZipEntry currFileIndex = null;
			string zipEntryName;
			string zipFilePath = string.Empty;

			using (FileStream zipFileStream = new FileStream(FileToUpZip, FileMode.Open))
			using (ZipInputStream zipInputStream = new ZipInputStream(zipFileStream))
			{
				// Uses the fixed value assigned above instead of the caller's Password; it is the
				// same value ZipFileDictory writes with.
				zipInputStream.Password = Password;

				while ((currFileIndex = zipInputStream.GetNextEntry()) != null)
				{
					if (currFileIndex.Name != string.Empty)
					{
						// Drops the first path segment and appends the rest to ZipedFolder,
						// cutting at whichever separator comes first. For example,
						// "Course\Resources/a.png" becomes ZipedFolder + "\Resources/a.png", and
						// the root entry "Course/" maps to ZipedFolder + "/".
						zipFilePath = currFileIndex.Name;
						if (zipFilePath.IndexOf('\\') != -1)
						{
							if (zipFilePath.IndexOf('/') != -1 && zipFilePath.IndexOf('/') < zipFilePath.IndexOf('\\'))
							{
								zipEntryName = ZipedFolder + zipFilePath.Substring(zipFilePath.IndexOf('/'), zipFilePath.Length - zipFilePath.IndexOf('/'));
							}
							else
							{
								zipEntryName = ZipedFolder + zipFilePath.Substring(zipFilePath.IndexOf('\\'), zipFilePath.Length - zipFilePath.IndexOf('\\'));
							}
						}
						else if (zipFilePath.IndexOf('/') != -1)
						{
							zipEntryName = ZipedFolder + zipFilePath.Substring(zipFilePath.IndexOf('/'), zipFilePath.Length - zipFilePath.IndexOf('/'));
						}
						else
						{
							// A name with no separator maps to the target folder itself.
							zipEntryName = ZipedFolder + '/';
						}
						// Entries whose resolved path lands outside ZipedFolder, for example
						// through "..", are logged and skipped.
						if (!IsPathInsideFolder(ZipedFolder, zipEntryName))
						{
							Log.Error("解压时跳过目录外的条目：" + currFileIndex.Name);
							continue;
						}
						if ((currFileIndex.Name.EndsWith("/")) || (currFileIndex.Name.EndsWith("\\")))
						{
							// No directory is created where a file of that name already exists.
							if (!File.Exists(zipEntryName))
							{
								Directory.CreateDirectory(zipEntryName);
							}
						}
						else
						{
							// FileMode.Create overwrites an existing file, but the parent folder
							// must already exist. For archives from ZipFileDirectory it does,
							// because each folder's entry comes before its files.
							using (FileStream currTargetFileStream = new FileStream(zipEntryName, FileMode.Create))
							{
								int sourceBytes = 2048;
								byte[] bytes = new byte[2048];


								while (true)
								{
									sourceBytes = zipInputStream.Read(bytes, 0, bytes.Length);
									if (sourceBytes <= 0)
									{
										break;
									}
									currTargetFileStream.Write(bytes, 0, sourceBytes);
								}
							}
						}
					}
				}
			}

			//引用置空
			currFileIndex = null;

			//强制清除垃圾
			GC.Collect();
			GC.Collect(1);
			GC.Collect(2);
			GC.WaitForPendingFinalizers();
		}

		/// <summary>
		/// 判断路径是否位于指定文件夹内（含文件夹本身）
		/// </summary>
		/// <param name="folder">文件夹</param>
		/// <param name="path">路径</param>
		/// <returns></returns>
		private static bool IsPathInsideFolder(string folder, string path)
		{
			char[] separators = new char[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar };
			// Adding a trailing separator to both paths keeps a sibling like "C:\out2" from
			// matching the root "C:\out". Trimming first avoids a doubled separator, and the
			// folder itself matches because it equals root. The comparison ignores case.
			string root = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder).TrimEnd(separators) + Path.DirectorySeparatorChar;
			string full = Path.GetFullPath(path).TrimEnd(separators) + Path.DirectorySeparatorChar;
			return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
		}

        /// <summary>
        /// Returns the first entry whose name, minus its last character, parses as a Guid, which
        /// suits directory entries of the form "&lt;guid&gt;/". An archive made from a folder named
        /// by its Guid therefore yields that Guid from its first entry. If no entry matches,
        /// CoursewareID stays empty and the result is false.
        /// </summary>
        public static bool GetCoursewareIDFromEdux(out string CoursewareID, string eduxPath)
        {
            CoursewareID = "";
            bool result = false;
            if (!File.Exists(eduxPath))
            {
                return result;
            }
            ZipEntry currFileIndex = null;
            using (FileStream zipFileStream = new FileStream(eduxPath, FileMode.Open))
            using (ZipInputStream zipInputStream = new ZipInputStream(zipFileStream))
            {
                zipInputStream.Password = "ZIP_PASSWORD_PLACEHOLDER"; 
                while ((currFileIndex = zipInputStream.GetNextEntry()) != null)
                {
                    string name = currFileIndex.Name.Remove(currFileIndex.Name.Length - 1);
                    Guid id;
                    if (Guid.TryParse(name, out id))
                    {
                        CoursewareID = name;
                        result = true;
                        break;
                    }
                    else
                    {
                        result = false;
                        continue;
                    }
                }
                zipInputStream.CloseEntry();
                zipInputStream.Close();
                zipFileStream.Close();
            }
            return result;
        }

	}
}
