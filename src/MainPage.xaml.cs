/*
 * Runs one timed typing round. The constructor reads a '|'-separated word list from an embedded
 * resource, shuffles it and keeps at most 75 words: the first becomes a button showing the current
 * target, and the rest wait in order as text blocks. After the start button is pressed, each key
 * release either scores the entry and advances to the next word (on Enter, Space or an exact
 * match) or colours the typed text by whether it is still a prefix of the target. A dispatcher
 * timer counts down and then sends the four counters to GameEnd in a query string.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Microsoft.Phone.Controls;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;
using Color = System.Windows.Media.Color;

namespace Typing_Speed
{
    public partial class MainPage : PhoneApplicationPage
    {
        /// <summary>
        /// When true, ClickStartGame sets a 10-second round instead of the usual one.
        /// </summary>
        private bool _debug = false;
        /// <summary>
        /// Set by ClickStartGame; until then StackPanelTap does not focus the input box.
        /// </summary>
        private bool _gameStart = false;
        private DispatcherTimer timer;
        private DateTime _deadline = DateTime.Now.AddMinutes(1).AddSeconds(1);
        /// <summary>
        /// Computed only when the round ends; the live top score uses correct minus wrong words
        /// instead.
        /// </summary>
        private int _totalPoints = 0;
        private int _correctWords = 0;
        private int _wrongWords = 0;
        /// <summary>
        /// Counts the characters of correctly typed words only; wrong entries add nothing.
        /// </summary>
        private int _keystrokes = 0;



        public MainPage()
        {
            InitializeComponent();            
            
            const string separator = "|";
            // Only the first line of the resource is read, so the whole list must sit on one line;
            // consecutive separators produce empty entries that stay in the list.
            var words = ReadListWords().Split(separator.ToCharArray());
            
            var randomList = ShuffleList(words.ToList());
            
            // Styles
            var myBrush = new SolidColorBrush();
            myBrush.Color = Color.FromArgb(255, 255, 255, 255);

            // Keeps at most 75 words: index 0 becomes the target button and up to 74 wait in
            // textBlockList. With 200 words, 125 are dropped; with 10, there is one button and
            // nine queued words.
            for (var i = 0; i < randomList.Count && i < 75; i++)
            {
                var text = new TextBlock();
                text.Text = randomList[i] ?? @"";
                text.FontSize = 45;
                text.Margin = new Thickness(5);
                text.HorizontalAlignment = HorizontalAlignment.Center;
                text.Foreground = myBrush;

                if (i == 0)
                {
                    word.Children.Add(CreateButton(text.Text));
                
                }
                else
                    textBlockList.Children.Add(text);
            }

            stackPanelGame.Visibility = Visibility.Collapsed;
        }

        Button CreateButton(string text)
        {
            // Content carries the word that TextInputKeyUp compares against; the style comes from
            // the page resources under the key ButtonGameWord.
            var button = new Button()
            {
                Margin = new Thickness(5),
                Tag = text,
                Content = text,
                MinWidth = 350,
                Style = (Style) Resources["ButtonGameWord"]
            };

            return button;
        }

        /// <summary>
        /// Builds a new order by repeatedly moving a random remaining element into the output, so
        /// every element appears exactly once and the input list ends up empty. For [a, b, c],
        /// Next(0, 3) may pick 1, putting b first; Next(0, 2) then picks between a and c.
        /// </summary>
        private List<E> ShuffleList<E>(List<E> inputList)
        {
            var outputList = new List<E>();
            var rand = new Random();
            var randomIndex = 0;
            while (inputList.Count > 0)
            {
                randomIndex = rand.Next(0, inputList.Count); //Choose a random object in the list
                outputList.Add(inputList[randomIndex]); //add it to the new, random list
                inputList.RemoveAt(randomIndex); //remove to avoid duplicates
            }

            return outputList; //return the new random list
        }

        string ReadListWords()
        {
            // Read words.txt
            try
            {
                var thisExe = Assembly.GetExecutingAssembly();
                // The name Typing_Speed.words.txt must match the embedded resource's manifest name
                // exactly.
                using (StreamReader sr = new StreamReader(thisExe.GetManifestResourceStream("Typing_Speed.words.txt")))
                {
                    return sr.ReadLine();
                }
            }
            catch (Exception)
            {
                // Any failure, including a missing resource, shows a message and returns null to
                // the constructor.
                MessageBox.Show("Need to create directory and the file first.");
                return null;
            } 
        }

        
        private void PhoneApplicationPageLoaded(object sender, RoutedEventArgs e)
        {

        }

        private void TextInputTextChanged(object sender, TextChangedEventArgs e)
        {            
        }

        private void TextInputLostFocus(object sender, RoutedEventArgs e)
        {
        }

        private void TextInputKeyUp(object sender, KeyEventArgs e)
        {

            // Trimming drops the space that can trigger a submit, and lowercasing makes the
            // comparison case-insensitive.
            var input = textBoxInput.Text.Trim().ToLower();
            var selectedText = ((Button)word.Children[0]).Content.ToString().ToLower();

            // An exact match submits without Enter or Space, so the word advances as soon as its
            // last letter is typed. Pressing Enter or Space on partial or empty input counts as
            // wrong: typing cas and then Space for the word casa scores a wrong word.
            if (e.Key == Key.Enter || e.Key == Key.Space || input.Equals(selectedText.Trim()))
            {
                if (input.Equals(selectedText.Trim())) 
                {
                    PlayAnswerSound("Sounds/sound 3.wav");  // POSITIVE SOUND
                    _correctWords++;
                    AnimationRightAnswer();
                    // Adds the trimmed length, so house adds 5 no matter what spaces surround it.
                    _keystrokes += input.Length;

                }
                else
                {
                    PlayAnswerSound("Sounds/sound 2.wav"); // NEGATIVE SOUND                                     
                    _wrongWords++;                    
                    AnimationWrongAnswer();
                }

                // The live score is a plain difference and can go negative: 2 correct and 5 wrong
                // shows -3. The final score uses a different formula.
                textBlockPointsTop.Text = (_correctWords - _wrongWords).ToString();

                // The next word is taken from the front of the queue, and its text moves into a
                // new button. Once the queue is empty, the last word stays.
                if (textBlockList.Children.Count > 0)
                {
                    var nextText = (TextBlock)textBlockList.Children[0];                    
                    textBlockList.Children.RemoveAt(0);
                    // The old button is removed before the new one is added, so word always holds
                    // exactly one child, which the next key release reads at index 0.
                    word.Children.Clear();
                    word.Children.Add(CreateButton(nextText.Text));
                }

                textBoxInput.Text = "";
                textBlockInput.Text = "";
            }
            else
            {
                textBlockInput.Text = textBoxInput.Text;
                selectedText = ((Button)word.Children[0]).Content.ToString();
                selectedText = selectedText.Trim().ToLower();

                // The text turns green while it is a case-insensitive prefix of the target and red
                // once it strays from it; an empty box counts as a prefix and shows green.
                if (selectedText.StartsWith(textBlockInput.Text.ToLower()))
                {
                    textBlockInput.Foreground = new SolidColorBrush(Colors.Green);
                }
                else
                {
                    textBlockInput.Foreground = new SolidColorBrush(Colors.Red);                    
                }
               
            }
            
        }
                
        private void ClickStartGame(object sender, RoutedEventArgs e)
        {
            stackPanelInfo.Visibility = Visibility.Collapsed;
            stackPanelGame.Visibility = Visibility.Visible;

            // Aseguro que las variables se reinician.
            _totalPoints = 0;
            _correctWords = 0;
            _wrongWords = 0;
            _keystrokes = 0;

            // A debug round lasts 10 seconds and a normal one 61. Because OnTick stops once less
            // than one second is left, the 61 seconds give about 60 seconds of play.
            if (_debug)
            {
                _deadline = DateTime.Now.AddSeconds(10);

            }
            else
            {
                _deadline = DateTime.Now.AddMinutes(1).AddSeconds(1);
            }
            
            timer = new DispatcherTimer();
            timer.Tick += OnTick;
            textBoxInput.Focus();
            timer.Start();
            // Allow move trough the game
            _gameStart = true;
        }

        private void OnTick(object sender, EventArgs e)
        {
            var timeLeft = _deadline - DateTime.Now;
            // Shows the Minutes and Seconds parts zero-padded: 75 seconds left prints 01:15, and
            // 9.4 seconds prints 00:09.
            textBlockTime.Text = String.Format("{0:D2}:{1:D2}", timeLeft.Minutes, timeLeft.Seconds);

            // The game ends once less than one second is left, or the deadline has passed when a
            // tick comes late.
            if (timeLeft.TotalSeconds < 1)
            {
                timer.Stop();
                // Each correct word is worth 10 and each wrong one costs 15, with a floor of zero:
                // 12 correct and 3 wrong give 120 - 45 = 75, while 2 correct and 5 wrong give -55,
                // shown as 0.
                _totalPoints = _correctWords*10 - _wrongWords*15;
                if (_totalPoints < 0) _totalPoints = 0;
                // GameEnd reads these exact key names, so renaming one here leaves its text empty
                // there.
                var transfer = "?points=" + _totalPoints + "&correctWords=" + _correctWords + "&wrongWords=" + _wrongWords + "&keystrokes=" + _keystrokes;
                NavigationService.Navigate(new Uri("/GameEnd.xaml" + transfer, UriKind.Relative));
            }
        }

        void AnimationWrongAnswer()
        {                                              
            // The image stays visible afterwards, but the fade leaves it at opacity 0 until the
            // next animation starts it again from 1.
            imageWrongAnswer.Visibility = Visibility.Visible;

            // Setup the transform
            imageWrongAnswer.RenderTransform = new CompositeTransform();

            // Create a storyboard that uses double animations
            Storyboard storyboard = new Storyboard();

            // Create an animation that will update the value of the element's TranslateTransform element
            var transformAnimation = new DoubleAnimationUsingKeyFrames();

            // Setup the animation keyframes
            // - Place the element at 0,0
            transformAnimation.KeyFrames.Add(new EasingDoubleKeyFrame()
            {
                KeyTime = TimeSpan.FromMilliseconds(0),
                Value = 0
            });

            // - Move the element up by 150 at the end of the animation
            transformAnimation.KeyFrames.Add(new EasingDoubleKeyFrame()
            {
                KeyTime = TimeSpan.FromMilliseconds(500),
                Value = -150
            });

            // Update what is being animated (the Y-Position in the transform)
            Storyboard.SetTargetProperty(transformAnimation, new PropertyPath("(UIElement.RenderTransform).(CompositeTransform.TranslateY)"));
            Storyboard.SetTarget(transformAnimation, imageWrongAnswer);

            // Create an animation that will fade the element out
            var opacityAnimation = new DoubleAnimation();

            // Setup the animation
            Storyboard.SetTargetProperty(opacityAnimation, new PropertyPath("imageWrongAnswer.Opacity"));
            opacityAnimation.Duration = TimeSpan.FromMilliseconds(500);
            opacityAnimation.To = 0;
            opacityAnimation.From = 1;


            // Kickoff the animation
            storyboard.Children.Add(transformAnimation);
            storyboard.Children.Add(opacityAnimation);
            Storyboard.SetTargetProperty(opacityAnimation, new PropertyPath("imageWrongAnswer.Opacity"));
            Storyboard.SetTarget(opacityAnimation, imageWrongAnswer);

            // Each wrong answer starts a new storyboard on the same image, so a quick second
            // answer restarts the rise and fade from the beginning.
            storyboard.Begin();
        }
        void AnimationRightAnswer()
        {
            // Same rise-and-fade as AnimationWrongAnswer, applied to imageRightAnswer.
            imageRightAnswer.Visibility = Visibility.Visible;

            // Setup the transform
            imageRightAnswer.RenderTransform = new CompositeTransform();

            // Create a storyboard that uses double animations
            Storyboard storyboard = new Storyboard();

            // Create an animation that will update the value of the element's TranslateTransform element
            var transformAnimation = new DoubleAnimationUsingKeyFrames();

            // Setup the animation keyframes
            // - Place the element at 0,0
            transformAnimation.KeyFrames.Add(new EasingDoubleKeyFrame()
            {
                KeyTime = TimeSpan.FromMilliseconds(0),
                Value = 0
            });

            // - Move the element up by 150 at the end of the animation
            transformAnimation.KeyFrames.Add(new EasingDoubleKeyFrame()
            {
                KeyTime = TimeSpan.FromMilliseconds(500),
                Value = -150
            });

            // Update what is being animated (the Y-Position in the transform)
            Storyboard.SetTargetProperty(transformAnimation, new PropertyPath("(UIElement.RenderTransform).(CompositeTransform.TranslateY)"));
            Storyboard.SetTarget(transformAnimation, imageRightAnswer);

            // Create an animation that will fade the element out
            var opacityAnimation = new DoubleAnimation();

            // Setup the animation
            Storyboard.SetTargetProperty(opacityAnimation, new PropertyPath("imageRightAnswer.Opacity"));
            opacityAnimation.Duration = TimeSpan.FromMilliseconds(500);
            opacityAnimation.To = 0;
            opacityAnimation.From = 1;


            // Kickoff the animation
            storyboard.Children.Add(transformAnimation);
            storyboard.Children.Add(opacityAnimation);
            Storyboard.SetTargetProperty(opacityAnimation, new PropertyPath("imageRightAnswer.Opacity"));
            Storyboard.SetTarget(opacityAnimation, imageRightAnswer);

            storyboard.Begin();
        }
       
        private void PlayAnswerSound(string sound)
        {
            SoundEffect effect;
            // The stream is closed once the effect is loaded, and a new effect is created for
            // every answer.
            using (var stream = TitleContainer.OpenStream(sound))
                effect = SoundEffect.FromStream(stream);
            FrameworkDispatcher.Update();
            effect.Play();
        }

        protected override void OnBackKeyPress(CancelEventArgs e)
        {            
            // Empties the whole back stack without cancelling, so the back press goes ahead with
            // no earlier page to return to.
            while (NavigationService.RemoveBackEntry() != null)
            {
                // do nothing
            }
       }

        private void StackPanelTap(object sender, GestureEventArgs e)
        {
            // Tapping the panel refocuses the input box only after a round has started.
            if (_gameStart)                
                textBoxInput.Focus();
        }

        private void PhoneApplicationPageKeyUp(object sender, KeyEventArgs e)
        {          
        }

        private void PhoneApplicationPageBackKeyPress(object sender, CancelEventArgs e)
        {
            // Clears the back stack the same way as OnBackKeyPress.
            while (NavigationService.RemoveBackEntry() != null)
            {
            }
        }

    }
}
