/*
 * Drives the game end to end with no phone. Each test builds a fresh App and frame and then acts
 * only through host calls, such as RaiseClick, RaiseKeyUp, RaiseTap, PressBackKey and
 * DispatcherTimer.Pump. It reads results back from controls that the XAML loader registered under
 * their x:Name. Tests share static state: Application.Current, the focused element in FocusManager
 * and the list of running timers in DispatcherTimer. For that reason the assembly attribute below
 * turns off parallel runs. One test also waits more than a minute of real time for the game clock
 * to run out.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Microsoft.Phone.Controls;
using Typing_Speed;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the app as the phone does and drives it through the stand-in's host calls.
public class GameTests
{
    /// <summary>
    /// Each call makes a new App, which becomes Application.Current. Frames from earlier calls
    /// still navigate, because Navigate only needs the current app's type to find page classes.
    /// </summary>
    static PhoneApplicationFrame Start()
    {
        var app = new App();
        app.RootFrame.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
        return app.RootFrame;
    }

    static T Find<T>(PhoneApplicationFrame frame, string name) => (T)((FrameworkElement)frame.Content).FindName(name);
    /// <summary>
    /// The word to type is the first child of the panel named "word".
    /// </summary>
    static Button WordButton(PhoneApplicationFrame frame) => (Button)Find<StackPanel>(frame, "word").Children[0];
    static string Word(PhoneApplicationFrame frame) => (string)WordButton(frame).Content;
    static TextBlock Text(PhoneApplicationFrame frame, string name) => Find<TextBlock>(frame, name);

    /// <summary>
    /// Single throws unless exactly one button with that caption sits directly in a panel reachable
    /// from the page's content.
    /// </summary>
    static void Click(PhoneApplicationFrame frame, string caption) =>
        Panels(frame.Content).SelectMany(panel => panel.Children).OfType<Button>().Single(b => (string)b.Content == caption).RaiseClick();

    static IEnumerable<Panel> Panels(object element) =>
        element is ContentControl control ? Panels(control.Content)
        : element is Panel panel ? new[] { panel }.Concat(panel.Children.SelectMany(Panels)) : [];

    /// <summary>
    /// The whole text is set at once, giving one TextChanged, followed by a single KeyUp. The
    /// console host instead raises a KeyUp for each character.
    /// </summary>
    static void Type(PhoneApplicationFrame frame, string text, Key key = Key.Unknown)
    {
        var box = Find<TextBox>(frame, "textBoxInput");
        box.Text = text;
        box.RaiseKeyUp(key);
    }

    static PhoneApplicationFrame OpenGameEnd()
    {
        var frame = Start();
        // The query values arrive through NavigationContext.QueryString, and MainPage is left on
        // the back stack beneath GameEnd.
        frame.Navigate(new Uri("/GameEnd.xaml?points=5&correctWords=2&wrongWords=1&keystrokes=9", UriKind.Relative));
        return frame;
    }

    [Fact]
    public void StartUpShowsAllWordsWithTheGameCollapsed()
    {
        var frame = Start();
        var page = (MainPage)frame.Content;
        // The path is relative to the test's working directory. The two lists are compared sorted,
        // so the test holds whatever order the page shows the words in.
        var file = File.ReadAllText("../../../../src/words.txt").Split('|');
        var shown = Find<StackPanel>(frame, "textBlockList").Children.Cast<TextBlock>().Select(t => t.Text).Prepend(Word(frame));

        Assert.Equal(file.Order(), shown.Order());
        Assert.Same(page.Resources["ButtonGameWord"], WordButton(frame).Style);
        Assert.Equal(Visibility.Collapsed, Find<StackPanel>(frame, "stackPanelGame").Visibility);
        Assert.Equal(Visibility.Visible, Find<StackPanel>(frame, "stackPanelInfo").Visibility);
    }

    [Fact]
    public void StartShowsTheGameFocusesTheInputAndCountsDown()
    {
        var frame = Start();
        Click(frame, "Start");
        DispatcherTimer.Pump();

        Assert.Equal(Visibility.Visible, Find<StackPanel>(frame, "stackPanelGame").Visibility);
        Assert.Equal(Visibility.Collapsed, Find<StackPanel>(frame, "stackPanelInfo").Visibility);
        Assert.Same(Find<TextBox>(frame, "textBoxInput"), FocusManager.GetFocusedElement());
        // Both readings are accepted, because the shown time depends on how much real time passes
        // between the click and the pump.
        Assert.Contains(Text(frame, "textBlockTime").Text, new[] { "01:00", "00:59" });
    }

    [Fact]
    public void TypingTakesMatchingWordsAndCountsEnterOrSpaceAsWrong()
    {
        var frame = Start();
        Click(frame, "Start");
        var next = ((TextBlock)Find<StackPanel>(frame, "textBlockList").Children[0]).Text;

        // Surrounding spaces and upper case still count as the current word.
        Type(frame, " " + Word(frame).ToUpper() + " ");
        Assert.Equal("1", Text(frame, "textBlockPointsTop").Text);
        Assert.Equal(next, Word(frame));
        Assert.Equal("", Find<TextBox>(frame, "textBoxInput").Text);

        Type(frame, next[..2].ToUpper());
        Assert.Equal(Colors.Green, ((SolidColorBrush)Text(frame, "textBlockInput").Foreground).Color);
        Type(frame, "#");
        Assert.Equal(Colors.Red, ((SolidColorBrush)Text(frame, "textBlockInput").Foreground).Color);

        Type(frame, "#", Key.Enter);
        Type(frame, "", Key.Space);
        Assert.Equal("-1", Text(frame, "textBlockPointsTop").Text);

        // Past the last waiting word, the last word stays.
        var last = ((TextBlock)Find<StackPanel>(frame, "textBlockList").Children.Last()).Text;
        for (var i = 0; i < 75; i++)
            Type(frame, "", Key.Enter);
        Assert.Equal(last, Word(frame));
    }

    [Fact]
    public void AfterTheMinuteGameEndShowsTheScoreClampedAtZero()
    {
        var scored = Start();
        var lost = Start();
        Click(scored, "Start");
        Click(lost, "Start");
        // Keystrokes are the lengths of the two correctly typed words added up; the wrong "#"
        // entry is not counted. For example, "cat" then "house" give 3 + 5 = 8.
        var keystrokes = Word(scored).Length;
        Type(scored, Word(scored));
        keystrokes += Word(scored).Length;
        Type(scored, Word(scored));
        Type(scored, "#", Key.Enter);
        Type(lost, "#", Key.Enter);

        // The first tick comes more than a second after the deadline, as when the app was held up.
        Thread.Sleep(62500);
        DispatcherTimer.Pump();

        Assert.Equal(new[] { "5", "2", "1", keystrokes.ToString() },
            new[] { "textBlockPoints", "textBlockCorrectWords", "textBlockWrongWords", "textBlockKeystrokes" }.Select(name => Text(scored, name).Text));
        Assert.Equal("0", Text(lost, "textBlockPoints").Text);
    }

    [Fact]
    public void GameEndReturnsToAFreshMainPage()
    {
        var again = OpenGameEnd();
        Click(again, "Play again");
        Assert.IsType<MainPage>(again.Content);
        // Play again leaves both earlier pages on the back stack.
        Assert.Equal(2, again.BackStack.Count());

        var menu = OpenGameEnd();
        Click(menu, "Main menu");
        Assert.IsType<MainPage>(menu.Content);
        // Main menu leaves only the GameEnd entry, so the first MainPage entry has been removed.
        Assert.IsType<GameEnd>(menu.BackStack.Single().Page);

        var back = OpenGameEnd();
        var first = back.BackStack.Single().Page;
        Assert.True(back.PressBackKey());
        Assert.IsType<MainPage>(back.Content);
        // An uncancelled back press would show the stacked page itself. A different instance
        // therefore means GameEnd cancelled the press and navigated to a new MainPage.
        Assert.NotSame(first, back.Content);
    }

    [Fact]
    public void BackKeyOnMainPageEmptiesTheHistoryAndClosesTheApp()
    {
        var frame = OpenGameEnd();
        Click(frame, "Play again");

        // PressBackKey gives false only when the press is not cancelled and no entry is left.
        // MainPage must therefore have removed both history entries.
        Assert.False(frame.PressBackKey());
        Assert.Empty(frame.BackStack);
    }

    [Fact]
    public void TapGivesTheInputFocusBackOnlyOnceAGameStarted()
    {
        var frame = Start();
        var box = Find<TextBox>(frame, "textBoxInput");
        var page = (MainPage)frame.Content;
        ((UIElement)page.Content).RaiseTap();
        Assert.NotSame(box, FocusManager.GetFocusedElement());

        Click(frame, "Start");
        // Moving the focus away first shows that the tap, not Start, puts it back on the input.
        WordButton(frame).Focus();
        ((UIElement)page.Content).RaiseTap();
        Assert.Same(box, FocusManager.GetFocusedElement());
    }
}
