/*
 * Runs Form1 as the main window on an STA thread.
 */
using System;
using System.Windows.Forms;

namespace excelDataTransformer2
{
	static class Program
	{
		[STAThread]
		static void Main()
		{
			Application.Run(new Form1());
		}
	}
}
