/*
 * Window raises WillShow and WillHide before its state changes. IsShowing is true only while
 * WillShow handlers run, and IsVisible turns true after those handlers and false after the
 * WillHide handlers, so handlers still see the old visibility.
 */
using System;
using UnityEngine;

namespace Valtanix.UI
{
    public interface IWindow
    {
        event Action WillShow;
        event Action WillHide;

        bool IsShowing { get; }
        bool IsVisible { get; }
    }

    /// <summary>
    /// A window that shows and hides at once, telling its contents before it does.
    /// </summary>
    public class Window : MonoBehaviour, IWindow
    {
        public event Action WillShow;
        public event Action WillHide;

        public bool IsShowing { get; private set; }
        public bool IsVisible { get; private set; }

        public void Show()
        {
            IsShowing = true;
            if (WillShow != null) WillShow();
            IsShowing = false;
            IsVisible = true;
        }

        public void Hide()
        {
            if (WillHide != null) WillHide();
            IsVisible = false;
        }
    }
}
