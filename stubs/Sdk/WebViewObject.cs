// Stand-in for WebViewObject, the plugin that lays a native web view over the game.
// This is a stand-in: no page is rendered; it keeps the url, margins and visibility and prints
// one line when the view becomes visible.
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	public string Url { get; private set; }
	public bool Visible { get; private set; }
	public int BackgroundColor { get; private set; }
	public int Left { get; private set; }
	public int Top { get; private set; }
	public int Right { get; private set; }
	public int Bottom { get; private set; }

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
		BackgroundColor = color;
	}

	public void SetMargins(int left, int top, int right, int bottom)
	{
		Left = left;
		Top = top;
		Right = right;
		Bottom = bottom;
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
