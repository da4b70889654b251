/*
 * Opens a document in a COM server chosen by the subclass's ProgID. init checks that the ProgID
 * resolves to a registered type, writes stream input to a temporary file when needed, checks that
 * the file exists, creates the server object in application and passes the path to initMS; any
 * failure disposes and rethrows. Dispose releases base resources, subclass COM objects and the
 * temporary file, then forces garbage collection.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace VZOfficeSDK
{
	public abstract class MSVZOffice : VZOffice
	{
		protected dynamic application;
		protected float width;
		protected float height;

		protected abstract string GetMSProgID();

		protected abstract void initMS(string path);

		/// <summary>
		/// Stays empty for file-path input, so Dispose only deletes a file this class created.
		/// </summary>
		protected string tmpSavedPath = string.Empty;


		public MSVZOffice(string filePath, string folder, string prefix, VZSaveImageFormat fotmat) : base(filePath, folder, prefix, fotmat)
		{
		}

		public MSVZOffice(Stream stream, string folder, string prefix, VZSaveImageFormat fotmat) : base(stream, folder, prefix, fotmat)
		{
		}

		protected override void init()
		{
			string fileSrc;
			try
			{
				if (string.IsNullOrEmpty(GetMSProgID()))
					throw new Exception("MSProgID is null or empty");
				var type = Type.GetTypeFromProgID(GetMSProgID());
				if (type == null)
				{
					throw new NotSupportedException("不支持" + GetMSProgID() + "转换");
				}
				fileSrc = "";
				if (IsFromStream)
				{
					//1.生成临时文件
					tmpSavedPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString().Replace("-", "") + ".tmp");
					using (var fs = new FileStream(tmpSavedPath, FileMode.Create, FileAccess.Write))
					{
						Source.CopyTo(fs);
					}

					fileSrc = tmpSavedPath;
				}
				else
				{
					fileSrc = FilePath;
				}
				//检查临时文件是否生成成功
				if (string.IsNullOrEmpty(fileSrc) || !File.Exists(fileSrc))
				{
					throw new FileNotFoundException(fileSrc);
				}  
				application = Activator.CreateInstance(type);
                if (application == null) { 
						throw new Exception("Can't create application,Type is " + GetMSProgID());
				}
				initMS(fileSrc);


			}
			catch
			{
				// Removes any temp file and half-created application before the exception
				// propagates.
				Dispose();
				throw;
			}
		}

		public override void Dispose()
		{
			base.Dispose();
			DisposeMSObjects();
			//释放生成的临时文件
			if (!string.IsNullOrEmpty(tmpSavedPath) && File.Exists(tmpSavedPath))
			{
				try
				{
					File.Delete(tmpSavedPath);
				}
				catch { }
			}

			GC.Collect();
			GC.WaitForPendingFinalizers();
			GC.Collect();
			GC.WaitForPendingFinalizers();
		}

		protected abstract void DisposeMSObjects();
	}
}
