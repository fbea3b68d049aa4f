/*
 * Keeps windows ordered by priority in a global list and in one list per context, such as a table
 * or the dashboard, and shows only the top window; any global window outranks every local one.
 * ShowWindow adds a window and, unless a transition is already running, starts ShowCurrentWindow.
 * That method hides the current window and shows the new top through chained callbacks until the
 * two agree. The shared _windowIsAnimate flag marks the chain as running, so later adds or context
 * switches are picked up when the chain next checks the top. The overlay fades in before the first
 * window appears and out after the last one goes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class WindowsManager : Singleton<WindowsManager>
{
	[SerializeField]
	private Transform _viewContainer;
	[SerializeField]
	OverlayController _overlay;

	public delegate void ShowNewWindow();

	public ShowNewWindow OnShowNewWindow;

	List<IWindow> _globalWindowsList = new List<IWindow>();
	readonly Dictionary<string, List<IWindow>> _localWindowsList = new Dictionary<string, List<IWindow>> {};

	IWindow _currentWindow;
	string _currentContextID = DASHBOARD_CONTEXT;
	bool _windowIsAnimate;
    bool _localWindowActive = true;

    public const string DASHBOARD_CONTEXT = "CONTEXT_DASHBOARD";

    public bool IsWindowActive => GetTopWindow() != null;

    public void Awake()
    {
        // If the overlay starts inactive, activating it lets Unity run its Awake, which hides it
        // again with zero alpha.
        _overlay.gameObject.SetActive(true);
    }

	public void ShowWindow(IWindow window)
	{
		AddWindowToList(window);
		AddWindowToContent(window);
	}

	public void ShowWindow(IWindow window, string contextID)
	{
		AddWindowToList(window, contextID);
		AddWindowToContent(window);
	}

	public string GetCurrentContextID()
	{
		return _currentContextID;
	}

	void AddWindowToContent(IWindow window)
	{
		window.SetParent(_viewContainer.transform);
        
		if (!_windowIsAnimate)
		{
			_windowIsAnimate = true;
			ShowCurrentWindow();
		}
	}

	public void CloseWindow()
	{
		CloseWindow(_currentWindow);
	}

	public void CloseWindow(IWindow window)
	{
		RemoveWindowFromList(window);
        
		// The current window is hidden first and destroyed only after the next top window has
		// started showing; a window that is not on screen is destroyed at once.
		if (_currentWindow == window)
		{
			window.Hide(() =>
			{
				ShowTopWindow();
				window.Destroy();
			});
			_windowIsAnimate = true;
			_overlay.SetClickable(false);
		}
		else
		{
			window.Destroy();
		}
	}
	
	public void CloseWindowWithType(Type type, string tableGID)
	{
		IWindow window = FindWindowOfType(type, tableGID);
		if (window != null)
		{
			CloseWindow(window);
		}
	}

	IWindow FindWindowOfType(Type type, string tableGID)
	{
		if (!_localWindowsList.ContainsKey(tableGID))
		{
			return null;
		}
		foreach (IWindow window in _localWindowsList[tableGID])
		{
			if (window.GetType() == type)
			{
				return window;
			}
		}
		return null;
	}

	public void RemoveContext(string contextID)
	{
		if (_localWindowsList.ContainsKey(contextID))
		{
			bool removedCurrent = false;
			foreach (IWindow window in _localWindowsList[contextID])
			{
				if (window == _currentWindow)
				{
					removedCurrent = true;
				}
				window.Destroy();
			}
			_localWindowsList.Remove(contextID);
			if (removedCurrent)
			{
				_windowIsAnimate = true;
				ShowTopWindow();
			}
		}
	}

	public void SwitchContext(string contextID)
	{
		if (!String.IsNullOrEmpty(contextID))
		{
			_currentContextID = contextID;
			if (!_windowIsAnimate)
			{
				ShowCurrentWindow();
			}
		}
	}

	public void SetLocalWindowsActive (bool value)
	{
		_localWindowActive = value;
		ShowCurrentWindow ();
	}

	void AddWindowToList(IWindow window)
	{
		_globalWindowsList.Add(window);
		// OrderBy is stable, so of two windows with equal priority the later one ends up last and
		// is treated as the top.
		_globalWindowsList = _globalWindowsList.OrderBy(w => w.GetPriority()).ToList();
	}
    
	void AddWindowToList(IWindow window, string contextID)
	{
		if (!_localWindowsList.ContainsKey(contextID))
		{
			_localWindowsList.Add(contextID, new List<IWindow>());
		}
        	_localWindowsList[contextID].Add(window);
		_localWindowsList[contextID] = _localWindowsList[contextID].OrderBy(w => w.GetPriority()).ToList();
	}

	void RemoveWindowFromList(IWindow window)
	{
		if (_globalWindowsList.Contains(window))
		{
			_globalWindowsList.Remove(window);
			_globalWindowsList = _globalWindowsList.OrderBy(w => w.GetPriority()).ToList();
		}
		else
		{
			foreach (string key in _localWindowsList.Keys)
			{
				if (_localWindowsList[key].Contains(window))
				{
					_localWindowsList[key].Remove(window);
					if (_localWindowsList[key].Count == 0)
					{
						_localWindowsList.Remove(key);
					}
					// Leaving the loop at once matters, since a key may just have been removed
					// from the dictionary being enumerated.
					break;
				}
			}
		}
	}

	void ShowTopWindow()
	{
		_currentWindow = GetTopWindow();
		if (_currentWindow != null)
		{
			_currentWindow.Show(ShowCurrentWindow);
			_overlay.SetClickable(_currentWindow.GetActiveOverlay());
		}
		else
		{
			_overlay.Hide(ShowCurrentWindow);
		}
	}

	void ShowCurrentWindow()
	{
		IWindow newTopWindow = GetTopWindow();
		// When the window on screen already is the top window, the chain ends and the flag clears
		// so the next change can start a new one.
		if (_currentWindow == newTopWindow)
		{
			_windowIsAnimate = false;
			return;
		}
		if (_currentWindow != null)
		{
			_currentWindow.Hide(ShowTopWindow);
		}
		else
		{
                OnShowNewWindow?.Invoke();
			_overlay.Show(ShowTopWindow);
		}
	}

	IWindow GetTopWindow()
	{
		if (_globalWindowsList.Count > 0)
		{
			return _globalWindowsList.Last();
		}
        else if (_localWindowsList.ContainsKey(_currentContextID) && _localWindowsList[_currentContextID].Count > 0 && _localWindowActive)
		{
			return _localWindowsList[_currentContextID].Last();
		}
		return null;
	}
}
