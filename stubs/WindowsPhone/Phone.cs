// Stand-in for the Windows Phone runtime: navigation, the frame and its pages, and the application service.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace System.Windows.Navigation
{
    public class NavigationEventArgs : EventArgs { }
    public class NavigationFailedEventArgs : EventArgs { }
    /// <summary>
    /// This stub keeps the page instance itself, while the platform's JournalEntry exposes the
    /// page's Source Uri instead.
    /// </summary>
    public record JournalEntry(Microsoft.Phone.Controls.PhoneApplicationPage Page);

    public class NavigationContext
    {
        public Dictionary<string, string> QueryString { get; } = new();
    }

    public class NavigationService
    {
        readonly Microsoft.Phone.Controls.PhoneApplicationFrame frame;
        internal NavigationService(Microsoft.Phone.Controls.PhoneApplicationFrame frame) { this.frame = frame; }
        public bool Navigate(Uri source) => frame.Navigate(source);
        public JournalEntry RemoveBackEntry() => frame.RemoveBackEntry();
    }
}

namespace Microsoft.Phone.Controls
{
    public class PhoneApplicationPage : ContentControl
    {
        public NavigationService NavigationService { get; internal set; }
        public NavigationContext NavigationContext { get; } = new();
        public event EventHandler<CancelEventArgs> BackKeyPress;

        protected internal virtual void OnNavigatedTo(NavigationEventArgs e) { }
        protected internal virtual void OnBackKeyPress(CancelEventArgs e) { }

        internal void RaiseBackKeyPress(CancelEventArgs e)
        {
            BackKeyPress?.Invoke(this, e);
            OnBackKeyPress(e);
        }
    }

    public class PhoneApplicationFrame : ContentControl
    {
        readonly Stack<JournalEntry> backStack = new();
        public event EventHandler<NavigationEventArgs> Navigated;
        public event EventHandler<NavigationFailedEventArgs> NavigationFailed;
        public IEnumerable<JournalEntry> BackStack => backStack;

        /// <summary>Opens "/Page.xaml?key=value&amp;..." as a new instance of the app's class Page.</summary>
        public bool Navigate(Uri source)
        {
            var parts = source.OriginalString.Split('?');
            var app = Application.Current.GetType();
            var type = app.Assembly.GetType(app.Namespace + "." + Path.GetFileNameWithoutExtension(parts[0]));
            if (type == null)
            {
                NavigationFailed?.Invoke(this, new NavigationFailedEventArgs());
                return false;
            }
            var page = (PhoneApplicationPage)Activator.CreateInstance(type);
            foreach (var pair in parts.Length > 1 ? parts[1].Split('&') : [])
            {
                var keyValue = pair.Split('=');
                page.NavigationContext.QueryString[keyValue[0]] = Uri.UnescapeDataString(keyValue[1]);
            }
            if (Content is PhoneApplicationPage current)
                backStack.Push(new JournalEntry(current));
            Show(page);
            return true;
        }

        public JournalEntry RemoveBackEntry() => backStack.Count > 0 ? backStack.Pop() : null;

        /// <summary>Host: the phone's back key. Unless a handler cancels it, it goes back a page; it returns false when it closes the app, the back stack being empty.</summary>
        public bool PressBackKey()
        {
            var page = (PhoneApplicationPage)Content;
            var e = new CancelEventArgs();
            page.RaiseBackKeyPress(e);
            if (e.Cancel)
                return true;
            var entry = RemoveBackEntry();
            if (entry != null)
                Show(entry.Page);
            return entry != null;
        }

        void Show(PhoneApplicationPage page)
        {
            page.NavigationService = new NavigationService(this);
            Content = page;
            Navigated?.Invoke(this, new NavigationEventArgs());
            page.OnNavigatedTo(new NavigationEventArgs());
        }
    }
}

namespace Microsoft.Phone.Shell
{
    public enum IdleDetectionMode { Enabled, Disabled }
    public class LaunchingEventArgs : EventArgs { }
    public class ActivatedEventArgs : EventArgs { }
    public class DeactivatedEventArgs : EventArgs { }
    public class ClosingEventArgs : EventArgs { }

    public class PhoneApplicationService
    {
        public PhoneApplicationService() { Current = this; }
        public static PhoneApplicationService Current { get; private set; }
        public IdleDetectionMode UserIdleDetectionMode { get; set; }
        public event EventHandler<LaunchingEventArgs> Launching;
        public event EventHandler<ActivatedEventArgs> Activated;
        public event EventHandler<DeactivatedEventArgs> Deactivated;
        public event EventHandler<ClosingEventArgs> Closing;

        /// <summary>Host: the app is started from its tile.</summary>
        public void RaiseLaunching() => Launching?.Invoke(this, new LaunchingEventArgs());
        /// <summary>Host: the app comes back to the foreground.</summary>
        public void RaiseActivated() => Activated?.Invoke(this, new ActivatedEventArgs());
        /// <summary>Host: the app leaves the foreground.</summary>
        public void RaiseDeactivated() => Deactivated?.Invoke(this, new DeactivatedEventArgs());
        /// <summary>Host: the app closes.</summary>
        public void RaiseClosing() => Closing?.Invoke(this, new ClosingEventArgs());
    }
}
