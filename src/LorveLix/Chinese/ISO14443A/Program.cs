/*
 * Starts the application by running the ISO14443A main window as the message loop.
 */
using System;
using System.Windows.Forms;

namespace LorveLix.Chinese.ISO14443A
{
	static class Program
	{
		/// <summary>
		/// 应用程序的主入口点。
		/// </summary>
		[STAThread]
		static void Main()
		{
			Application.Run(new ISO14443AMain());
		}
	}
}
