/*
 * Message-box helpers. The one-argument showError always ends the process with exit code 0 after
 * the box closes.
 */
using System.Windows.Forms;

namespace com.valrelin.framework.execute.di
{

	public class Message
	{

		public static void showInfo(string message)
		{
			MessageBox.Show(message);
		}

		public static void showError(string message, bool quit)
		{
			MessageBox.Show(message);

			if (quit)
			{
				System.Environment.Exit(0);
			}
		}

		public static void showError(string message)
		{
			showError(message, true);
		}
	}
}
