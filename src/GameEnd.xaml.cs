/*
 * Shows the results of a finished round and sends the player on to a new round. On arrival it
 * reads the points, correctWords, wrongWords and keystrokes query values sent by the game page,
 * HTML-decodes each one and writes it into its text block, then plays a sound. Every way out,
 * including the hardware back key, navigates forward to MainPage rather than back, so a fresh game
 * page with a newly shuffled word list is built.
 */
using System;
using System.ComponentModel;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;
using Color = System.Windows.Media.Color;

namespace Typing_Speed
{
    public partial class GameEnd : PhoneApplicationPage
    {
        private string _gamePointsTemp;
        private string _correctWordsTemp;
        private string _wrongWordsTemp;
        private string _keystrokesTemp;

        public GameEnd()
        {
            InitializeComponent();
            var myBrush = new SolidColorBrush();
            myBrush.Color = Color.FromArgb(255, 0, 138, 255);
            textBlockPoints.Foreground = myBrush;
        }
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            NavigationContext.QueryString.TryGetValue("points", out _gamePointsTemp);
            _gamePointsTemp = HttpUtility.HtmlDecode(_gamePointsTemp);
            // If the key was absent, TryGetValue leaves the field null and the text block is set
            // to empty.
            textBlockPoints.Text = _gamePointsTemp ?? @"";

            NavigationContext.QueryString.TryGetValue("correctWords", out _correctWordsTemp);
            _correctWordsTemp = HttpUtility.HtmlDecode(_correctWordsTemp);
            textBlockCorrectWords.Text = _correctWordsTemp ?? @"";

            NavigationContext.QueryString.TryGetValue("wrongWords", out _wrongWordsTemp);
            _wrongWordsTemp = HttpUtility.HtmlDecode(_wrongWordsTemp);
            textBlockWrongWords.Text = _wrongWordsTemp ?? @"";

            NavigationContext.QueryString.TryGetValue("keystrokes", out _keystrokesTemp);
            _keystrokesTemp = HttpUtility.HtmlDecode(_keystrokesTemp);
            textBlockKeystrokes.Text = _keystrokesTemp ?? @"";

            // Plays on every arrival, whatever the score.
            PlaySoundNewRecord();
        }

        private void BackMainMenu(object sender, RoutedEventArgs e)
        {
            // Removes the newest back-stack entry, the game page that navigated here, before
            // opening a new MainPage.
            NavigationService.RemoveBackEntry();
            NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
        }
        private void RestartGame(object sender, RoutedEventArgs e)
        {
            NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
        }
        protected override void OnBackKeyPress(CancelEventArgs e)
        {
            // Cancelling the default back navigation keeps the player from returning to the
            // finished game page; a new one is opened instead.
            e.Cancel = true;
            NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
        }
        private void PlaySound()
        {
            var stream = TitleContainer.OpenStream("Sounds/navigate.wav");
            var effect = SoundEffect.FromStream(stream);
            FrameworkDispatcher.Update();
            effect.Play();
        }
        private void PlaySoundNewRecord()
        {
            SoundEffect effect;
            using (var stream = TitleContainer.OpenStream("Sounds/newscore.wav"))
                effect = SoundEffect.FromStream(stream);
            // XNA sound effects need the framework dispatcher pumped before playback in a
            // Silverlight app.
            FrameworkDispatcher.Update();
            effect.Play();
        }
    }
}
