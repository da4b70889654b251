/*
 * Runs as a helper process that shows one browser-based dialog, picked by a command-line id, and
 * reports what happens in it to another window. Main sets the working directory, checks for
 * TaltaNex.dll one folder up and hooks an assembly resolver; Startup then parses the arguments
 * into the shared static launchArgs, runs one Show*Dialog method and turns its DialogResult into
 * the exit code. Each Show*Dialog method wires a JS callback proxy or URL callbacks that send JSON
 * messages to the receiver window and set the form's DialogResult. CreateMBForm builds the
 * MiniblinkForm behind every dialog: proxy server, JS bridge injection, a loading window and event
 * hooks. Later steps read launchArgs, so parsing must finish before any dialog is built.
 */
using CommandLine;
using Miniblink;
using MB;
using MB.Properties;
using NortaRix;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using TaltaNex;
namespace MB
{
	static class Program
	{
		/// <summary>
		/// Set only when argument parsing succeeds in Startup, and read by the dialogs, their
		/// callbacks, CreateMBForm and UpdateIco; it is still null on Main's early exit, so
		/// ConvDialogResult gets null there.
		/// </summary>
		private static WindowStartup.LaunchArgs launchArgs = null;
		///// <summary>
		///// 应用程序的主入口点。
		///// </summary>
		[STAThread]
		static int Main(string[] args)
		{
			try
			{
				// Relative paths then resolve against the executable's folder; if this fails the
				// error is only traced and startup carries on.
				Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
			}
			catch (Exception e)
			{
				Trace.WriteLine("set work directory error" + e.Message);
			}
			// TaltaNex.dll is expected one directory above this executable. Checking for it first
			// turns a later load failure into a readable message and a DllNotFoundError exit code.
			string dllPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"..\", "TaltaNex.dll");
			if (!File.Exists(dllPath))
			{
				MessageBox.Show(string.Format("找不到文件{0}\r\n当前目录：{1}", dllPath, System.AppDomain.CurrentDomain.BaseDirectory), "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return WindowStartup.StartupErrorTypeExt.ConvDialogResult(WindowStartup.StartupErrorType.DllNotFoundError, launchArgs);
			}
			// The handler has to be registered before Startup runs, because Startup is the first
			// code that touches TaltaNex types.
			AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;
			// The value returned by Startup becomes the process exit code.
			return Startup(args);
		}
		/// <summary>
		/// NoInlining keeps this method from being compiled into Main. Types from TaltaNex are then
		/// resolved only when Startup is JIT-compiled, which happens after the AssemblyResolve
		/// handler is hooked. If it were inlined, the load could fail before the handler exists.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		static int Startup(string[] args)
		{
			// Newtonsoft.Json.dll is expected in the same parent folder as TaltaNex.dll, and this
			// path is set before any ObjectToJson or JsonToT call below.
			JsonUtil.DllPath = AppDomain.CurrentDomain.BaseDirectory + "..\\" + "Newtonsoft.Json.dll";
			WindowStartup.StartupErrorType err = WindowStartup.StartupErrorType.OK;
			// WithParsed stores the parsed arguments in the static field, and WithNotParsed
			// records ArgsError; the check below needs both a clean error state and a non-null
			// launchArgs.
			Parser.Default.ParseArguments<WindowStartup.LaunchArgs>(args)
				.WithParsed(a => launchArgs = a)
				.WithNotParsed(e => err = WindowStartup.StartupErrorType.ArgsError);
			if (err != WindowStartup.StartupErrorType.OK || launchArgs == null)
			{
				launchArgs.SendExceptionToRecv(new Exception("ParseArguments fail"));
				return WindowStartup.StartupErrorTypeExt.ConvDialogResult(err, launchArgs);
			}
			// opendHandle becomes the owner window for the modal dialogs, and recvHandle is the
			// window that receives JSON results through SendCopyDataStruct.
			string id = launchArgs.id;
			string uri = launchArgs.url;
			IntPtr ptr = new IntPtr(launchArgs.opendHandle);
			IntPtr recvPtr = new IntPtr(launchArgs.recvHandle);
			WinFormUtil.SetFormDefaultIcon(Resources.nortarix);
			// Starts as Abort, so an id outside "0" to "7" skips every case and ends as
			// UnknowError.
			DialogResult dl = DialogResult.Abort;
			switch (id)
			{
				case "0":
					dl = ShowLoginDialog(uri, ptr, recvPtr);
					break;
				case "1":
					dl = ShowAuthorizationDialog(uri, ptr, recvPtr);
					break;
				case "2":
					dl = ShowKuaiShouAuthoDialog(uri, ptr, recvPtr);
					break;
				case "3": dl = ShowLetterDialog(uri, ptr, recvPtr); break;
				case "4": dl = ShowWXQRCodeDialog(uri, ptr, recvPtr); break;
				case "5": dl = ShowAssetDialog(uri, ptr, recvPtr); break;
				case "6": dl = ShowUpgradeDialog(uri, ptr, recvPtr); break;
				case "7": dl = ShowBindDeviceDialog(uri, ptr, recvPtr); break;
			}
			// Only DialogResult.OK maps to OK. Cancel, Abort or any other result becomes
			// UnknowError; for example, closing the login window without signing in gives Cancel
			// and therefore UnknowError.
			WindowStartup.StartupErrorType ret = WindowStartup.StartupErrorType.UnknowError;
			if (dl == DialogResult.OK)
			{
				ret = WindowStartup.StartupErrorType.OK;
			}
			return WindowStartup.StartupErrorTypeExt.ConvDialogResult(ret, launchArgs);
		}
		#region Resolve Dll
		/// <summary>
		/// 获取程序集资源文件
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="args"></param>
		/// <returns></returns>
		private static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
		{
			// This handles only TaltaNex assemblies and loads them from the folder above the
			// executable. Returning null for every other name leaves normal probing and failure to
			// the runtime.
			if (args.Name.StartsWith("TaltaNex"))
			{
				// Keeps the simple name before the first comma; for example "TaltaNex,
				// Version=..., Culture=neutral" gives "TaltaNex.dll".
				string name = args.Name.Split(new[] { ',' }, 2)[0] + ".dll";
				string dllPath = Path.Combine(AppDomain.CurrentDomain.SetupInformation.ApplicationBase, @"..\", name);
				if (!File.Exists(dllPath))
				{
					// Returning null lets the load fail the normal way.
					return null;
				}
				// LoadFile loads from this exact path in the parent folder.
				return Assembly.LoadFile(dllPath);
			}
			return null;
		}
		#endregion
		#region Show Dialog
		/// <summary>
		/// Any value from the page is forwarded to the receiver as a Letter event, but the dialog
		/// closes with OK only when the value is "0"; other values leave it open.
		/// </summary>
		public static DialogResult ShowLetterDialog(string uri, IntPtr ptr, IntPtr recvPtr)
		{
			// Declared before the callback so the lambda captures this variable; CreateMBForm
			// assigns it later, and the null check covers a callback that arrives before that.
			Form frm = null;
			LetterCallbackProxy proxy = new LetterCallbackProxy();
			proxy.callback = new JsLetterCallback((info) =>
			{
				WindowStartup.JsonResult jsonInfo = new WindowStartup.JsonResult();
				jsonInfo.type = (int)BroswerEventType.Letter;
				jsonInfo.content = info;
				WindowsApi.SendCopyDataStruct(recvPtr, jsonInfo.ObjectToJson());
				if (info == "0")
				{
					if (frm != null)
					{
						frm.DialogResult = DialogResult.OK;
					}
				}
			});
			// Script 1 clears nativeObject and script 2 rebuilds it, so calls the page makes to
			// nativeObject.setResult reach the global SetResult. Because the scripts are re-run on
			// each load, the reset keeps the rebuild from being skipped by the "if(!nativeObject)"
			// guard.
			string jsScript1 = "nativeObject=null";
			string jsScript2 = "if(!nativeObject){nativeObject = {setResult:function(json){ SetResult(json); }}}";
			// Scripts 3 and 4 hide the page's scrollbars.
			string jsScript3 = "document.documentElement.style.overflow = 'hidden';";
			string jsScript4 = "document.documentElement.style.overflow = 'hidden';";
			frm = CreateMBForm(ptr, "给用户的一封信", new Size(520, 628), uri, proxy, null, jsScript1, jsScript2, jsScript3, jsScript4);
			// This dialog is borderless and centred on the screen, and unlike most of the others
			// it is shown without an owner window.
			frm.FormBorderStyle = FormBorderStyle.None;
			frm.StartPosition = FormStartPosition.CenterScreen;
			frm.TopLevel = true;
			if (frm != null)
			{
				DialogResult dl = frm.ShowDialog();
				frm.Dispose();
				return dl;
			}
			return DialogResult.Cancel;
		}
		public static DialogResult ShowAuthorizationDialog(string url, IntPtr ptr, IntPtr recvPtr)
		{
			Form frm = null;
			JsSanCodeCallbackProxy proxy = new JsSanCodeCallbackProxy();
			// Any scanOK call from the page sends a ScanResult event with the raw JSON and closes
			// the dialog with OK.
			proxy.callback = new ScanOKHandler((info) =>
			{
				WindowStartup.JsonResult jsonInfo = new WindowStartup.JsonResult();
				jsonInfo.type = (int)BroswerEventType.ScanResult;
				jsonInfo.content = info;
				WindowsApi.SendCopyDataStruct(recvPtr, jsonInfo.ObjectToJson());
				if (frm != null)
				{
					frm.DialogResult = DialogResult.OK;
				}
			});
			string jsScript1 = "nativeScanCodeObject=null";
			string jsScript2 = "if(!nativeScanCodeObject){nativeScanCodeObject = {scanOK:function(json){ ScanOK(json); }}}";
			string jsScript3 = "document.documentElement.style.overflow = 'hidden';";
			string jsScript4 = "document.documentElement.style.overflow = 'hidden';";
			frm = CreateMBForm(ptr, "授权绑定平台", new Size(460, 380), url, proxy, null, jsScript1, jsScript2, jsScript3, jsScript4);
			if (frm != null)
			{
				DialogResult dl = frm.ShowDialog();
				frm.Dispose();
				return dl;
			}
			return DialogResult.Cancel;
		}
		private static DialogResult ShowBindDeviceDialog(string url, IntPtr ptr, IntPtr recvPtr)
		{
			Miniblink.MiniblinkForm frm = null;
			// Keeps the user-id polling loop started in Shown running; only closeFormCallback
			// clears it.
			bool checkCookie = true;
			Task checkCookieTask = null;
			var proxy = new JsAssetCallbackProxy();
			// The page asks to close: the receiver gets AssetClose, the dialog ends with OK and
			// the polling loop stops after its current pass.
			proxy.closeFormCallback += () =>
			{
				if (frm != null)
				{
					launchArgs.SendToRecv(new WindowStartup.JsonResult
					{
						type = (int)BroswerEventType.AssetClose,
						content = string.Empty
					});
					frm.DialogResult = DialogResult.OK;
					checkCookie = false;
				}
			};
			proxy.openSmPersonalCallback += () =>
			{
				// A userId of "-1" means there is no user, and the page then gets an empty id.
				if (launchArgs.userId != "-1")
				{
					// JsEscape keeps quotes, backslashes and line breaks in the id from ending the
					// single-quoted JS string early.
					frm?.RunJs($"window.SetUserid('{JsEscape(launchArgs.userId)}')");
				}
				else
				{
					frm.RunJs($"window.SetUserid('')");
				}
			};
			// Forwards the page's request as a SetExe event with empty content.
			proxy.bindServiceCallback += () =>
			{
				launchArgs.SendToRecv(new WindowStartup.JsonResult()
				{
					type = (int)BroswerEventType.SetExe,
					content = string.Empty
				});
			};
			// Expects JSON such as {"width":"800","height":"600"}, which resizes the form to
			// 800x600. A missing key or a zero value leaves the size unchanged, and non-numeric
			// text throws into the empty catch, so the request is ignored.
			proxy.setFormSizeCallback += (json) =>
			{
				try
				{
					var dic = json.JsonToT<Dictionary<string, string>>();
					int w = 0, h = 0;
					if (dic?.ContainsKey("width") == true)
					{
						w = int.Parse(dic["width"]);
					}
					if (dic?.ContainsKey("height") == true)
					{
						h = int.Parse(dic["height"]);
					}
					if (w > 0 && h > 0)
					{
						frm.Size = new Size(w, h);
					}
				}
				catch
				{
				}
			};
			// These two callbacks only tell the receiver whether the client should restart, as
			// RestartClient or NotRestartClient.
			proxy.restartClientCallback += () =>
			{
				launchArgs.SendToRecv(new WindowStartup.JsonResult()
				{
					type = (int)BroswerEventType.RestartClient,
					content = string.Empty
				});
			};
			proxy.saveNotRestatClientCallback += () =>
			{
				launchArgs.SendToRecv(new WindowStartup.JsonResult()
				{
					type = (int)BroswerEventType.NotRestartClient,
					content = string.Empty
				});
			};
			// uriLoadEndCallback runs on every NetResponse and mainUriLoadEndCallback at the end
			// of every load seen by LoadUrlBegin (both wired in CreateMBForm), so each newly
			// loaded page gets the user id again.
			var param = CreateMBParam.Create(ptr, "绑定设备", new Size(1178, 782), url, proxy, uriLoadEndCallback: (mbForm, e) =>
			{
				if (launchArgs.userId != "-1")
				{
					mbForm.RunJs($"window.SetUserid('{JsEscape(launchArgs.userId)}')");
				}
				else
				{
					mbForm.RunJs($"window.SetUserid('')");
				}
			}
			, mainUriLoadEndCallback: (mbForm, e) =>
			{
				if (launchArgs.userId != "-1")
				{
					mbForm.RunJs($"window.SetUserid('{JsEscape(launchArgs.userId)}')");
				}
				else
				{
					mbForm.RunJs($"window.SetUserid('')");
				}
			});
			// Makes CreateMBForm copy the page's document title into the window caption whenever
			// the URL changes.
			param.FllowTitle = true;
			// The cast gives null if the form is not a Miniblink.MiniblinkForm, and the dialog
			// then returns Abort.
			frm = CreateMBForm(param) as Miniblink.MiniblinkForm;
			if (frm == null)
			{
				return DialogResult.Abort;
			}
			frm.Shown += (sender, e) =>
			{
				// The receiver gets this process's id and the window handle, so it can send
				// messages back that arrive as CopyDataEvent.
				string ret = new { pid = Process.GetCurrentProcess().Id, handle = frm.Handle.ToInt64() }.ObjectToJson();
				launchArgs.SendToRecv(new WindowStartup.JsonResult()
				{
					type = (int)BroswerEventType.InitOK,
					content = ret
				});
				// Runs on a worker thread: every 3000 ms it moves to the form's thread through
				// SafeInvoke, asks the page HasSmUserId, and sends the id again unless the answer,
				// compared without case, is "true".
				checkCookieTask = Task.Factory.StartNew(() =>
				{
					while (checkCookie)
					{
						frm.SafeInvoke(obj =>
						{
							// Pumps pending window messages before the JS call.
							Application.DoEvents();
							if (launchArgs.userId != "-1")
							{
								var hasUserId = frm.CallJsFunc("HasSmUserId", launchArgs.userId);
								if (hasUserId == null || hasUserId.ToString().ToLower() != "true")
								{
									frm?.RunJs($"window.SetUserid('{JsEscape(launchArgs.userId)}')");
								}
							}
							else
							{
								var hasUserId = frm.CallJsFunc("HasSmUserId", launchArgs.userId);
								if (hasUserId == null || hasUserId.ToString().ToLower() != "true")
								{
									frm?.RunJs($"window.SetUserid('')");
								}
							}
						}, null);
						Thread.Sleep(3000);
					}
				});
			};
			frm.CopyDataEvent += (sender, e) =>
			{
				// Messages from the receiver are JSON-encoded JsonResult values; here only LoadUri
				// is handled, and it navigates to the given content.
				var ret = e.Content.JsonToT<WindowStartup.JsonResult>();
				BroswerEventType btype = (BroswerEventType)ret.type;
				if (btype == BroswerEventType.LoadUri)
				{
					frm.LoadUri(ret.content);
				}
			};
			// Corners with a radius of 28 on all four sides; the region is built once from the
			// client rectangle as it is at this point.
			GraphicsPath pth = DrawToBitmapUtil.CreateRoundedRectanglePath(frm.ClientRectangle, 28, true, true, true, true);
			frm.Region = new Region(pth);
			if (frm != null)
			{
				frm.BackColor = Color.FromArgb(59, 61, 67);
				frm.DropByClass = true;
				frm.StartPosition = FormStartPosition.CenterScreen;
				frm.FormBorderStyle = FormBorderStyle.None;
				// Shown modally, owned by the opener window handle passed on the command line.
				DialogResult dl = frm.ShowDialog(new FormHandle(ptr));
				frm.Dispose();
				return dl;
			}
			return DialogResult.Abort;
		}
		/// <summary>
		/// Wired like ShowBindDeviceDialog, except that the user id is always sent as given, with
		/// no "-1" check, and there is no bindServiceCallback.
		/// </summary>
		private static DialogResult ShowUpgradeDialog(string url, IntPtr ptr, IntPtr recvPtr)
		{
			Miniblink.MiniblinkForm frm = null;
			bool checkCookie = true;
			Task checkCookieTask = null;
			var proxy = new JsAssetCallbackProxy();
			proxy.closeFormCallback += () =>
			{
				if (frm != null)
				{
					launchArgs.SendToRecv(new WindowStartup.JsonResult
					{
						type = (int)BroswerEventType.AssetClose,
						content = string.Empty
					});
					frm.DialogResult = DialogResult.OK;
					checkCookie = false;
				}
			};
			proxy.openSmPersonalCallback += () =>
			{
				// Unlike ShowBindDeviceDialog, "-1" is sent to the page as it is.
				frm?.RunJs($"window.SetUserid('{JsEscape(launchArgs.userId)}')");
			};
			proxy.setFormSizeCallback += (json) =>
			{
				try
				{
					var dic = json.JsonToT<Dictionary<string, string>>();
					int w = 0, h = 0;
					if (dic?.ContainsKey("width") == true)
					{
						w = int.Parse(dic["width"]);
					}
					if (dic?.ContainsKey("height") == true)
					{
						h = int.Parse(dic["height"]);
					}
					if (w > 0 && h > 0)
					{
						frm.Size = new Size(w, h);
					}
				}
				catch
				{
				}
			};
			proxy.restartClientCallback += () =>
			{
				launchArgs.SendToRecv(new WindowStartup.JsonResult()
				{
					type = (int)BroswerEventType.RestartClient,
					content = string.Empty
				});
			};
			proxy.saveNotRestatClientCallback += () =>
			{
				launchArgs.SendToRecv(new WindowStartup.JsonResult()
				{
					type = (int)BroswerEventType.NotRestartClient,
					content = string.Empty
				});
			};
			// Both load callbacks reapply the user id after every response and at the end of every
			// main load.
			var param = CreateMBParam.Create(ptr, "升级到企业版", new Size(657, 493), url, proxy, uriLoadEndCallback: (mbForm, e) =>
			{
				mbForm.RunJs($"window.SetUserid('{JsEscape(launchArgs.userId)}')");
			}
			, mainUriLoadEndCallback: (mbForm, e) =>
			{
				mbForm.RunJs($"window.SetUserid('{JsEscape(launchArgs.userId)}')");
			});
			param.FllowTitle = true;
			frm = CreateMBForm(param) as Miniblink.MiniblinkForm;
			if (frm == null)
			{
				return DialogResult.Abort;
			}
			frm.Shown += (sender, e) =>
			{
				string ret = new { pid = Process.GetCurrentProcess().Id, handle = frm.Handle.ToInt64() }.ObjectToJson();
				launchArgs.SendToRecv(new WindowStartup.JsonResult()
				{
					type = (int)BroswerEventType.InitOK,
					content = ret
				});
				// Same 3000 ms user-id check as in ShowBindDeviceDialog, without the "-1" branch.
				checkCookieTask = Task.Factory.StartNew(() =>
				{
					while (checkCookie)
					{
						frm.SafeInvoke(obj =>
						{
							Application.DoEvents();
							var hasUserId = frm.CallJsFunc("HasSmUserId", launchArgs.userId);
							if (hasUserId == null || hasUserId.ToString().ToLower() != "true")
							{
								frm?.RunJs($"window.SetUserid('{JsEscape(launchArgs.userId)}')");
							}
						}, null);
						Thread.Sleep(3000);
					}
				});
			};
			// Only LoadUri is acted on; other message types are ignored here.
			frm.CopyDataEvent += (sender, e) =>
			{
				var ret = e.Content.JsonToT<WindowStartup.JsonResult>();
				BroswerEventType btype = (BroswerEventType)ret.type;
				if (btype == BroswerEventType.LoadUri)
				{
					frm.LoadUri(ret.content);
				}
			};
			// The region uses the client rectangle as it is before the dialog is shown.
			GraphicsPath pth = DrawToBitmapUtil.CreateRoundedRectanglePath(frm.ClientRectangle, 28, true, true, true, true);
			frm.Region = new Region(pth);
			if (frm != null)
			{
				frm.BackColor = Color.FromArgb(59, 61, 67);
				frm.DropByClass = true;
				frm.StartPosition = FormStartPosition.CenterScreen;
				frm.FormBorderStyle = FormBorderStyle.None;
				DialogResult dl = frm.ShowDialog(new FormHandle(ptr));
				frm.Dispose();
				return dl;
			}
			return DialogResult.Abort;
		}
		/// <summary>
		/// Adds to the upgrade wiring three callbacks that forward page JSON to the receiver, and
		/// handles more incoming message types: chart data pushed into page functions, and brand
		/// changes that swap the window icon.
		/// </summary>
		private static DialogResult ShowAssetDialog(string url, IntPtr ptr, IntPtr recvPtr)
		{
			Miniblink.MiniblinkForm frm = null;
			bool checkCookie = true;
			Task checkCookieTask = null;
			var proxy = new JsAssetCallbackProxy();
			proxy.closeFormCallback += () =>
			{
				if (frm != null)
				{
					launchArgs.SendToRecv(new WindowStartup.JsonResult
					{
						type = (int)BroswerEventType.AssetClose,
						content = string.Empty
					});
					frm.DialogResult = DialogResult.OK;
					checkCookie = false;
				}
			};
			proxy.openSmPersonalCallback += () =>
			{
				frm?.RunJs($"window.SetUserid('{JsEscape(launchArgs.userId)}')");
			};
			// AddDataSource, ShowMaterialDetail and SetSwitchEthernet each pass the page's JSON
			// string on to the receiver without reading it.
			proxy.addDataSourceCallback += (materialJson) =>
			{
				launchArgs.SendToRecv(new WindowStartup.JsonResult()
				{
					type = (int)BroswerEventType.AddDataSource,
					content = materialJson
				});
			};
			proxy.showMaterialDetailCallback += (materialJson) =>
			{
				launchArgs.SendToRecv(new WindowStartup.JsonResult()
				{
					type = (int)BroswerEventType.ShowMaterialDetail,
					content = materialJson
				});
			};
			proxy.setSwitchEthernetCallback += (json) =>
			{
				launchArgs.SendToRecv(new WindowStartup.JsonResult()
				{
					type = (int)BroswerEventType.SetSwitchEthernet,
					content = json
				});
			};
			proxy.bindServiceCallback += () =>
			{
				launchArgs.SendToRecv(new WindowStartup.JsonResult()
				{
					type = (int)BroswerEventType.SetExe,
					content = string.Empty
				});
			};
			proxy.restartClientCallback += () =>
			{
				launchArgs.SendToRecv(new WindowStartup.JsonResult()
				{
					type = (int)BroswerEventType.RestartClient,
					content = string.Empty
				});
			};
			proxy.saveNotRestatClientCallback += () =>
			{
				launchArgs.SendToRecv(new WindowStartup.JsonResult()
				{
					type = (int)BroswerEventType.NotRestartClient,
					content = string.Empty
				});
			};
			// Both load callbacks send the escaped user id to each newly loaded page.
			var param = CreateMBParam.Create(ptr, "资产中心", new Size(1178, 782), url, proxy, uriLoadEndCallback: (mbForm, e) =>
			{
				mbForm.RunJs($"window.SetUserid('{JsEscape(launchArgs.userId)}')");
			}
			, mainUriLoadEndCallback: (mbForm, e) =>
			{
				mbForm.RunJs($"window.SetUserid('{JsEscape(launchArgs.userId)}')");
			});
			param.FllowTitle = true;
			frm = CreateMBForm(param) as Miniblink.MiniblinkForm;
			if (frm == null)
			{
				return DialogResult.Abort;
			}
			frm.Shown += (sender, e) =>
			{
				string ret = new { pid = Process.GetCurrentProcess().Id, handle = frm.Handle.ToInt64() }.ObjectToJson();
				launchArgs.SendToRecv(new WindowStartup.JsonResult()
				{
					type = (int)BroswerEventType.InitOK,
					content = ret
				});
				// Same 3000 ms user-id polling as in the other asset-style dialogs.
				checkCookieTask = Task.Factory.StartNew(() =>
				{
					while (checkCookie)
					{
						frm.SafeInvoke(obj =>
						{
							Application.DoEvents();
							var hasUserId = frm.CallJsFunc("HasSmUserId", launchArgs.userId);
							if (hasUserId == null || hasUserId.ToString().ToLower() != "true")
							{
								frm?.RunJs($"window.SetUserid('{JsEscape(launchArgs.userId)}')");
							}
						}, null);
						Thread.Sleep(3000);
					}
				});
			};
			frm.CopyDataEvent += (sender, e) =>
			{
				// Each data message becomes a call to a page function with the escaped content as
				// a single string argument; the page has to parse it itself.
				var ret = e.Content.JsonToT<WindowStartup.JsonResult>();
				BroswerEventType btype = (BroswerEventType)ret.type;
				if (btype == BroswerEventType.LoadUri)
				{
					frm.LoadUri(ret.content);
				}
				else if (btype == BroswerEventType.SendPushStreamChartData)
				{
					frm.RunJs($"window.GetStreamData('{JsEscape(ret.content)}')");
				}
				else if (btype == BroswerEventType.SendPushStreamSummaryData)
				{
					frm.RunJs($"window.GetRateJson('{JsEscape(ret.content)}')");
				}
				else if (btype == BroswerEventType.SendDeviceChartData)
				{
					frm.RunJs($"window.GetDeviceMonitorData('{JsEscape(ret.content)}')");
				}
				else if (btype == BroswerEventType.SendDeviceChartSummartData)
				{
					frm.RunJs($"window.GetDeviceMonitorJson('{JsEscape(ret.content)}')");
				}
				else if (btype == BroswerEventType.ChangeBrand)
				{
					Trace.WriteLine("broswer update ico ret:" + ret.content);
					// Acts only when the path differs from the one stored. A null content is
					// stored as "", and on the form's thread an empty value restores the built-in
					// icon, while any other value is loaded by UpdateIco from the newly stored
					// path.
					if (frm != null && launchArgs.icoPath != ret.content)
					{
						launchArgs.icoPath = ret.content ?? "";
						frm.Invoke(new Action(() =>
						{
							if (string.IsNullOrEmpty(ret.content))
							{
								frm.Icon = Resources.nortarix;
							}
							else
							{
								UpdateIco(frm);
							}
						}));
					}
				}
			};
			// Rounded region from the client rectangle before showing, radius 28 on every corner.
			GraphicsPath pth = DrawToBitmapUtil.CreateRoundedRectanglePath(frm.ClientRectangle, 28, true, true, true, true);
			frm.Region = new Region(pth);
			if (frm != null)
			{
				// Dark background and a borderless window centred on the screen; the result is
				// whatever the page callbacks or the user close with.
				frm.BackColor = Color.FromArgb(59, 61, 67);
				frm.DropByClass = true;
				frm.StartPosition = FormStartPosition.CenterScreen;
				frm.FormBorderStyle = FormBorderStyle.None;
				DialogResult dl = frm.ShowDialog(new FormHandle(ptr));
				frm.Dispose();
				return dl;
			}
			return DialogResult.Abort;
		}
		private static DialogResult ShowWXQRCodeDialog(string url, IntPtr ptr, IntPtr recvPtr)
		{
			Form frm = null;
			JsUserAccountCallbackProxy proxy = new JsUserAccountCallbackProxy();
			// Uses the same account callback as the login dialog but reports it as
			// WeixinAuthorization, then closes with OK.
			proxy.callback = new JsUserAccountCallback((info) =>
			{
				WindowStartup.JsonResult jsonInfo = new WindowStartup.JsonResult();
				jsonInfo.type = (int)BroswerEventType.WeixinAuthorization;
				jsonInfo.content = info;
				WindowsApi.SendCopyDataStruct(recvPtr, jsonInfo.ObjectToJson());
				if (frm != null)
				{
					frm.DialogResult = DialogResult.OK;
				}
			});
			// Same bridge pattern as the other dialogs: reset the object, then rebuild
			// setUserAccountInfo so it forwards to SetUserAccountInfo; scripts 3 and 4 hide the
			// scrollbars.
			string jsScript1 = "nativeUserAccountObject=null";
			string jsScript2 = "if(!nativeUserAccountObject){nativeUserAccountObject = {setUserAccountInfo:function(json){ SetUserAccountInfo(json); }}}";
			string jsScript3 = "document.documentElement.style.overflow = 'hidden';";
			string jsScript4 = "document.documentElement.style.overflow = 'hidden';";
			frm = CreateMBForm(ptr, "芯象权限提醒", new Size(468, 404), url, proxy, null, jsScript1, jsScript2, jsScript3, jsScript4);
			if (frm != null)
			{
				DialogResult dl = frm.ShowDialog(new FormHandle(ptr));
				frm.Dispose();
				return dl;
			}
			return DialogResult.Cancel;
		}
		private static DialogResult ShowLoginDialog(string url, IntPtr ptr, IntPtr recvPtr)
		{
			Form frm = null;
			JsUserAccountCallbackProxy proxy = new JsUserAccountCallbackProxy();
			// Any account info from the page is sent as an Authorization event and closes the
			// dialog with OK.
			proxy.callback = new JsUserAccountCallback((info) =>
			{
				WindowStartup.JsonResult jsonInfo = new WindowStartup.JsonResult();
				jsonInfo.type = (int)BroswerEventType.Authorization;
				jsonInfo.content = info;
				WindowsApi.SendCopyDataStruct(recvPtr, jsonInfo.ObjectToJson());
				if (frm != null)
				{
					frm.DialogResult = DialogResult.OK;
				}
			});
			string jsScript1 = "nativeUserAccountObject=null";
			string jsScript2 = "if(!nativeUserAccountObject){nativeUserAccountObject = {setUserAccountInfo:function(json){ SetUserAccountInfo(json); }}}";
			// Only the two bridge scripts are passed, so this page keeps its scrollbars.
			frm = CreateMBForm(ptr, "登录/注册", new Size(482, 714), url, proxy, null, jsScript1, jsScript2);
			if (frm != null)
			{
				DialogResult dl = frm.ShowDialog(new FormHandle(ptr));
				frm.Dispose();
				return dl;
			}
			return DialogResult.Cancel;
		}
		private static DialogResult ShowKuaiShouAuthoDialog(string url, IntPtr ptr, IntPtr recvPtr)
		{
			Form frm = null;
			// Set once a response for the grant endpoint has been seen; results only count after
			// that, so code/state URLs from earlier in the flow are ignored.
			bool hasGrant = false;
			Action<MiniblinkForm, NetResponseEventArgs> uriLoadEndCallback = (mbForm, e) =>
			{
				// IndexOf > 0 needs the text to appear after the first character. For example, a
				// first response URL ending in "oauth2/web/api/grant" sets the flag, and a later
				// one containing both "code=" and "state=" is sent as {"url": "..."} and closes
				// the dialog with OK.
				if (!hasGrant && e != null && !string.IsNullOrEmpty(e.Url) && e.Url.IndexOf("oauth2/web/api/grant") > 0)
				{
					hasGrant = true;
				}
				else if (hasGrant && e != null && !string.IsNullOrEmpty(e.Url) && e.Url.IndexOf("code=") > 0 && e.Url.IndexOf("state=") > 0)
				{
					WindowStartup.JsonResult jsonInfo = new WindowStartup.JsonResult();
					jsonInfo.type = (int)BroswerEventType.KuaiShouAuthorization;
					jsonInfo.content = new Dictionary<string, object>() { { "url", e.Url } }.ObjectToJson();
					WindowsApi.SendCopyDataStruct(recvPtr, jsonInfo.ObjectToJson());
					if (frm != null)
					{
						frm.DialogResult = DialogResult.OK;
					}
				}
			};
			string jsScript3 = "document.documentElement.style.overflow = 'hidden';";
			string jsScript4 = "document.documentElement.style.overflow = 'hidden';";
			// No proxy is registered here; the URL callback alone decides when the dialog ends,
			// and only the scrollbar scripts are injected.
			frm = CreateMBForm(ptr, "快手授权", new Size(1024, 768), url, null, uriLoadEndCallback, jsScript3, jsScript4);
			if (frm != null)
			{
				DialogResult dl = frm.ShowDialog(new FormHandle(ptr));
				frm.Dispose();
				return dl;
			}
			return DialogResult.Cancel;
		}
		#endregion
		#region Utils
		/// <summary>
		/// Both overloads only pack their arguments into a CreateMBParam for the main CreateMBForm.
		/// </summary>
		private static Form CreateMBForm(IntPtr opener, string title, Size size, string uri, object proxy, Action<MiniblinkForm, NetResponseEventArgs> uriLoadEndCallback, params string[] jsScripts)
		{
			return CreateMBForm(CreateMBParam.Create(opener, title, size, uri, proxy, uriLoadEndCallback, jsScripts));
		}
		private static Form CreateMBForm(IntPtr opener, string title, Size size, string uri, object proxy, Action<MiniblinkForm, NetResponseEventArgs> uriLoadEndCallback, Action<MiniblinkForm, LoadUrlEndArgs> mainUriLoadEndCallback, params string[] jsScripts)
		{
			return CreateMBForm(CreateMBParam.Create(opener, title, size, uri, proxy, uriLoadEndCallback, mainUriLoadEndCallback, jsScripts));
		}

		/// <summary>
		/// The backslash is replaced first so the escapes added afterwards are not doubled; for
		/// example a\b'c becomes a\\b\'c. Null or empty input gives an empty string.
		/// </summary>
		private static string JsEscape(string value)
		{
			if (string.IsNullOrEmpty(value))
			{
				return string.Empty;
			}
			return value.Replace("\\", "\\\\").Replace("'", "\\'").Replace("\r", "\\r").Replace("\n", "\\n");
		}

		/// <summary>
		/// Loads the icon from launchArgs.icoPath only if the file exists; if loading throws, the
		/// form keeps its current icon.
		/// </summary>
		private static void UpdateIco(Form frm)
		{
			if (FileUtil.IsFileExist(launchArgs.icoPath))
			{
				try
				{
					Icon icon = new Icon(launchArgs.icoPath);
					frm.Icon = icon;
				}
				catch { }
			}
		}

		/// <summary>
		/// Builds the browser form without showing it: it sets the proxy server, keeps a JS-bridge
		/// action that is re-run around every load, hooks the response, title, console and
		/// new-window events, starts loading and returns. The caller shows and disposes the form.
		/// </summary>
		private static Form CreateMBForm(CreateMBParam param)
		{
			var opener = param.Opener;
			var title = param.Title;
			var size = param.Size;
			var uri = param.Uri;
			var proxy = param.Proxy;
			var uriLoadEndCallback = param.UriLoadEndCallback;
			var jsScripts = param.JSScripts;
			// Only http: and https: addresses, in any case, get the loading window; a file: or
			// local path does not.
			bool isNetUrl = uri.StartsWith(@"http:", StringComparison.OrdinalIgnoreCase) || uri.StartsWith(@"https:", StringComparison.OrdinalIgnoreCase);
			FrmLoading frmLoading = null;
			// Stays 0 until the first NetResponse sets it to 200, and is read once the loading
			// window closes.
			int httpStatusCode = 0;
			//创建窗口
			MiniblinkForm frm = new MiniblinkForm(param.IsTransparent == true) { Text = title, ClientSize = size, StartPosition = FormStartPosition.CenterParent, MaximizeBox = false, MinimizeBox = false };
			// Gives each new browser form the brand icon, if the icon file exists.
			UpdateIco(frm);
			try
			{
				WKEProxy? browserProxy = null;
				// A valid proxy from the proxy file becomes an HTTP proxy; otherwise the browser
				// is told explicitly to use none. Port is cast to ushort, so 8080 stays 8080.
				if (launchArgs != null && !string.IsNullOrEmpty(launchArgs.proxyFile))
				{
					var proxyInfo = ProxySetting.GetProxyByType(launchArgs.proxyFile, false);
					if (proxyInfo?.IsValid == true)
					{
						browserProxy = new WKEProxy
						{
							Type = wkeProxyType.WKE_PROXY_HTTP,
							HostName = proxyInfo.Address,
							Port = (ushort)proxyInfo.Port
						};
					}
				}
				if (browserProxy == null)
				{
					browserProxy = new WKEProxy { Type = wkeProxyType.WKE_PROXY_NONE };
				}
				if(browserProxy != null)
				{
					frm.SetProxy(browserProxy.Value);
					launchArgs?.SendInfoMessageToRecv("Set Broswer proxy:" + browserProxy.ObjectToJson());
				}
			}
			catch (Exception e)
			{
				// Proxy setup errors are reported to the receiver rather than thrown, so the form
				// is still built.
				launchArgs?.SendExcpetion(e);
			}
			//注册C#代理 + 注入JS脚本
			List<string> jsList = jsScripts == null ? new List<string>() : new List<string>(jsScripts);
			frm.Context.SetDefaultContext();//设置JS绑定参照线程
			// Registers the proxy object, or each item of a List<object>, then runs each non-empty
			// script in order. It runs after LoadUri, on every NetResponse, and at the start and
			// end of loads of the original uri, so each new page context gets the bridge again.
			Action jsAction = () =>
			{
				if (proxy != null)
				{
					if (proxy is List<object> proxyList)
					{
						foreach (var item in proxyList)
						{
							frm.RegisterNetFunc(item);
						}
					}
					else
					{
						frm.RegisterNetFunc(proxy);
					}
				}
				if (jsList != null && jsList.Count > 0)
				{
					foreach (var js in jsList)
					{
						if (!string.IsNullOrEmpty(js))
						{
							frm.RunJs(js);
						}
					}
				}
			};
			//注册http状态码回调
			frm.NetResponse += (sender, e) =>
			{
				jsAction.Invoke();
				httpStatusCode = 200;
				uriLoadEndCallback?.Invoke(frm, e);
				frm.UpdateUI(() =>
				{
					frmLoading?.OK();
				});
			};
			frm.LoadUrlBegin += (sender, e) =>
			{
				// An exact string comparison, so redirects or other URLs do not re-run the bridge
				// here, while MainUriLoadEndCallback still runs at the end of every load.
				if (e.Url == uri)
				{
					jsAction.Invoke();
				}
				e.WatchLoadUrlEnd(s =>
				{
					if (e.Url == uri)
					{
						jsAction.Invoke();
					}
					param?.MainUriLoadEndCallback?.Invoke(frm, s);
				});
			};
			if (param.FllowTitle)
			{
				frm.UrlChanged += (sender, e) =>
				{
					frm.Text = frm.DocumentTitle;
				};
			}
			// Every console message is traced; Error-level messages are also sent to the receiver
			// as exceptions.
			frm.ConsoleMessage += (sender, e) =>
			{
				Trace.WriteLine($"type:{e?.Level.ToString() ?? ""},message:{e?.Message ?? ""}");
				if (e.Level == wkeConsoleLevel.Error)
				{
					launchArgs?.SendExcpetion(new Exception("Browser error:" + (e?.Message ?? "Unknow Error")));
				}
			};
			frm.NavigateBefore += (sender, e) =>
			{
				// A request for a new window opens a separate, non-modal 800x600 form holding a
				// plain MiniblinkBrowser. It loads the URL once shown and takes the title on each
				// response, and it gets no bridge, scripts or proxy server settings.
				if (e.Type == NavigateType.NewWindow)
				{
					Form frmMB = new Form() { Text = "", Size = new Size(800, 600) };
					MiniblinkBrowser browser = new MiniblinkBrowser();
					browser.Dock = DockStyle.Fill;
					browser.FireDropFile = false;
					browser.NetResponse += (sender1, e1) =>
					{
						var docTitle = browser.DocumentTitle;
						frmMB.UpdateUIAsync((_docTitle) =>
						{
							frmMB.Text = _docTitle;
						}, docTitle);
					};
					frmMB.Controls.Add(browser);
					frmMB.Shown += (sender1, e1) =>
					{
						browser.LoadUri(e.Url);
					};
					frmMB.Show();
				}
			};
			//注册窗口显示回调。隐藏加载窗体
			frm.Shown += (sender, e) =>
			{
				// The loading window is modal to the opener, so it blocks here until it closes. If
				// it ends with OK but no response was recorded, the code shown (0) is reported;
				// any other result stops the page from loading.
				if (isNetUrl)
				{
					frmLoading = new FrmLoading(null);
					var ret = frmLoading.ShowDialog(new FormHandle(opener));
					frmLoading = null;
					if (ret == DialogResult.OK && httpStatusCode != 200)
					{
						if (httpStatusCode != 200)
						{
							MessageBox.Show(string.Format("访问登录页面出错,错误代码:{0}", httpStatusCode), "", MessageBoxButtons.OK);
						}
					}
					else if (ret != DialogResult.OK)
					{
						frm?.StopLoading();
					}
				}
			};
			//加载目标URL
			frm.LoadUri(uri);
			jsAction.Invoke();
			return frm;
		}
		/// <summary>
		/// Wraps a raw window handle so it can be passed as the owner to ShowDialog; it keeps only
		/// the value and does not manage the window.
		/// </summary>
		public class FormHandle : IWin32Window
		{
			private IntPtr ptr;
			public FormHandle(IntPtr ptr)
			{
				this.ptr = ptr;
			}
			public IntPtr Handle { get => ptr; }
		}
		#endregion
	}
}
