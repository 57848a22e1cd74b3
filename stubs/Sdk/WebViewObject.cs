// Stand-in for WebViewObject, the plugin that lays a native web view over the game.
// This is a stand-in: no page is rendered; it keeps the url and visibility and prints
// one line when the view becomes visible.
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	private string Url;
	private bool Visible;

	/// <summary>
	/// cb would receive the page's messages; the stand-in page sends none.
	/// </summary>
	public void Init(Action<string> cb = null)
	{
	}

	public void LoadURL(string url)
	{
		Url = url;
	}

	public void SetBackgroundColor(int color)
	{
	}

	public void SetMargins(int left, int top, int right, int bottom)
	{
	}

	public void SetVisibility(bool v)
	{
		if (v && !Visible)
		{
			Console.WriteLine("[webview] shown " + Url);
		}
		Visible = v;
	}
}
