// Stand-in for DialogManager, the plugin that opens the device's native OS dialogs.
// This is a stand-in: a dialog is printed on stdout in one line and stays open until the host
// answers it with Answer (the host's "answer" command).
using System;
using System.Collections.Generic;

public class DialogManager
{
	private class OpenDialog
	{
		public int Id;
		public string Kind;			// "submit", "select" or "custom"
		public Action<bool> BoolCallback;
		public Action<string> StringCallback;
	}

	private static DialogManager instance;

	public static DialogManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new DialogManager();
			}
			return instance;
		}
	}

	private string decideLabel = "OK";
	private string cancelLabel = "Cancel";
	private string closeLabel = "OK";
	private int lastId = 0;
	// Dialogs opened while another is open stack on top of it; Answer answers the newest.
	private readonly List<OpenDialog> openDialogs = new List<OpenDialog>();

	/// <summary>
	/// The labels of the next dialogs: decide and cancel for a select dialog, close for the one
	/// button of a submit dialog. They stay until set again.
	/// </summary>
	public void SetLabel(string decide, string cancel, string close)
	{
		decideLabel = decide;
		cancelLabel = cancel;
		closeLabel = close;
	}

	public int ShowSubmitDialog(string msg, Action<bool> del)
	{
		return ShowSubmitDialog(null, msg, del);
	}

	public int ShowSubmitDialog(string title, string msg, Action<bool> del)
	{
		OpenDialog dialog = Open("submit");
		dialog.BoolCallback = del;
		Print(title, msg, closeLabel);
		return dialog.Id;
	}

	public int ShowSelectDialog(string title, string msg, Action<bool> del)
	{
		OpenDialog dialog = Open("select");
		dialog.BoolCallback = del;
		Print(title, msg, decideLabel + "(yes) / " + cancelLabel + "(no)");
		return dialog.Id;
	}

	/// <summary>
	/// A dialog of three buttons: message2, decide and cancel, which answer "decide1", "decide2"
	/// and "decide3".
	/// </summary>
	public int ShowCustomDialog(string title, string msg, string message2, string decide, string cancel, Action<string> del)
	{
		OpenDialog dialog = Open("custom");
		dialog.StringCallback = del;
		Print(title, msg, message2 + "(decide1) / " + decide + "(decide2) / " + cancel + "(decide3)");
		return dialog.Id;
	}

	/// <summary>
	/// For the host: answers the newest open dialog. A submit dialog's one button answers true
	/// whatever is given; a select dialog takes "yes" (true) or "no" (false); a custom dialog
	/// passes the result as given ("decide1", "decide2", "decide3"). Returns false when no dialog
	/// is open or the answer does not fit a select dialog (it then stays open).
	/// </summary>
	public bool Answer(string result)
	{
		if (openDialogs.Count == 0)
		{
			return false;
		}
		OpenDialog dialog = openDialogs[openDialogs.Count - 1];
		bool choice = true;
		if (dialog.Kind == "select")
		{
			string answer = (result ?? string.Empty).Trim().ToLowerInvariant();
			if (answer == "yes")
			{
				choice = true;
			}
			else if (answer == "no")
			{
				choice = false;
			}
			else
			{
				return false;
			}
		}

		// Closed before the callback runs, since the callback may open the next dialog.
		openDialogs.RemoveAt(openDialogs.Count - 1);
		if (dialog.Kind == "custom")
		{
			if (dialog.StringCallback != null)
			{
				dialog.StringCallback(result);
			}
		}
		else if (dialog.BoolCallback != null)
		{
			dialog.BoolCallback(choice);
		}
		return true;
	}

	private OpenDialog Open(string kind)
	{
		lastId++;
		OpenDialog dialog = new OpenDialog();
		dialog.Id = lastId;
		dialog.Kind = kind;
		openDialogs.Add(dialog);
		return dialog;
	}

	private static void Print(string title, string msg, string buttons)
	{
		string line = "[dialog] ";
		if (title != null)
		{
			line += OneLine(title) + " | ";
		}
		line += OneLine(msg) + " | buttons: " + buttons;
		Console.WriteLine(line);
	}

	private static string OneLine(string text)
	{
		return (text ?? string.Empty).Replace("\r", "").Replace("\n", "\\n");
	}
}
