// The start: does the phone's part on the stand-in of its runtime. It creates App, opens MainPage, prints what the
// page shows, relays lines from standard input as taps ("[Caption]"), keys (any other line) or the back key ("back"),
// and keeps ticking the page's timer.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Microsoft.Phone.Shell;
using Typing_Speed;

var app = new App();
PhoneApplicationService.Current.RaiseLaunching();
app.RootFrame.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));

var input = new BlockingCollection<string>();
new Thread(() =>
{
    for (string line; (line = Console.ReadLine()) != null;)
        input.Add(line);
    input.CompleteAdding();
}) { IsBackground = true }.Start();

object shown = null;
var open = true;
Show();
while (open && !input.IsCompleted)
{
    if (input.TryTake(out var line, 100))
        open = Act(line);
    else
        DispatcherTimer.Pump();
    if (open && (line != null || app.RootFrame.Content != shown))
        Show();
}
PhoneApplicationService.Current.RaiseClosing();

bool Act(string line)
{
    var page = app.RootFrame.Content;
    if (line == "back")
        return app.RootFrame.PressBackKey();
    if (line.StartsWith('['))
        Visible(page).OfType<Button>().FirstOrDefault(b => $"[{b.Content}]" == line)?.RaiseClick();
    else if (Visible(page).OfType<TextBox>().FirstOrDefault(b => b == FocusManager.GetFocusedElement()) is { } box)
    {
        foreach (var key in line)
        {
            box.Text += key;
            box.RaiseKeyUp(key == ' ' ? Key.Space : Key.Unknown);
        }
        // No Enter once the page has taken the word and emptied the box.
        if (line == "" || box.Text != "")
            box.RaiseKeyUp(Key.Enter);
    }
    return true;
}

void Show()
{
    if (app.RootFrame.Content != shown)
        ((FrameworkElement)app.RootFrame.Content).RaiseLoaded();
    shown = app.RootFrame.Content;
    Console.WriteLine("----");
    foreach (var element in Visible(shown))
    {
        var text = element switch
        {
            TextBlock block => block.Text,
            Button button => $"[{button.Content}]",
            TextBox box => "> " + box.Text,
            Panel panel when WordList(panel) => string.Join(" ", panel.Children.Cast<TextBlock>().Select(block => block.Text)),
            _ => null
        };
        if (text != null)
            Console.WriteLine(text);
    }
}

// A panel of plain words, such as the waiting list, is shown on one line.
bool WordList(Panel panel) => panel.Children.Count > 1 && panel.Children.All(child => child is TextBlock);

IEnumerable<UIElement> Visible(object element) =>
    element is UIElement { Visibility: Visibility.Visible } shownElement
        ? new[] { shownElement }.Concat(element switch
        {
            Panel panel when !WordList(panel) => panel.Children.SelectMany(Visible),
            ContentControl control => Visible(control.Content),
            _ => []
        })
        : [];
