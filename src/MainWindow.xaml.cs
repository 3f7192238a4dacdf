/*
 * Generates primes between a Min and a Max chosen from combo boxes and writes them into the Data
 * text box, by one of two paths. The Start buttons run a BackgroundWorker whose DoWork loop
 * reports each prime through ProgressChanged. The classic button starts a plain Thread that hands
 * each prime to the UI with Dispatcher.Invoke. Both paths share isPrime and disable the three
 * start buttons until the run ends. The New, Save and Exit handlers clear the text, write it to a
 * chosen file, or shut down.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;

namespace WPFPrimesGenerator
{
    public partial class MainWindow : Window
    {
        BackgroundWorker worker;
        List<int> result = new List<int>();
        /// <summary>
        /// Counts primes shown by ShowProgress; CalculatePrimes resets it at the start of each
        /// worker run, and it drives line breaks and the final summary.
        /// </summary>
        int primesCount = 0;

        private delegate void DisplayPrime(int prime, int percents);
        private DisplayPrime myDelegate;

        /// <summary>
        /// Item lists for the Min and Max combo boxes; the handlers cast SelectedItem to int, so
        /// these hold only ints.
        /// </summary>
        System.Collections.ObjectModel.ObservableCollection<int> minValues = new System.Collections.ObjectModel.ObservableCollection<int>();
        System.Collections.ObjectModel.ObservableCollection<int> maxValues = new System.Collections.ObjectModel.ObservableCollection<int>();

        public MainWindow()
        {
            InitializeComponent();
            // Min offers 2, then 10 to 200 in steps of 10; Max offers 1000 to 1000000 in steps of
            // 1000, which is 1000 items.
            minValues.Add(2);
            for (int i = 10; i <= 200; i += 10)
            {
                minValues.Add(i);
            }
            for(int  i = 1000; i <= 1000000; i+=1000)
            {
                maxValues.Add(i);
            }
            Min.ItemsSource = minValues;
            Max.ItemsSource = maxValues;
            // Preselects values so the Start handlers' int casts find a selection.
            Max.SelectedItem = 1000;
            Min.SelectedItem = 2;
        }

        private void New_Click(object sender, RoutedEventArgs e)
        {
            Data.Text = "";
        }

        private void Save_Click(object sender, RoutedEventArgs e)
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            if (saveFileDialog.ShowDialog() == true)
                using (StreamWriter streamWriter = new StreamWriter(saveFileDialog.FileName))
                {
                    streamWriter.Write(Data.Text);
                }
        }

        private void Exit_Click(object sender, RoutedEventArgs e)
        {
            App.Current.Shutdown();
        }

        private void Start_Click(object sender, RoutedEventArgs e)
        {
            worker = new BackgroundWorker();
            worker.WorkerReportsProgress = true;
            worker.DoWork += CalculatePrimes;
            worker.ProgressChanged += ShowProgress;
            worker.RunWorkerCompleted += Completed;
            Start.IsEnabled = false;
            StartToolbarButton.IsEnabled = false;
            StartClasic.IsEnabled = false;
            Data.Text = "";
            // Packed into one array because RunWorkerAsync passes a single object to DoWork.
            int[] param = { (int)Min.SelectedItem, (int)Max.SelectedItem };
            worker.RunWorkerAsync(param);
        }
        private void Completed(object sender, RunWorkerCompletedEventArgs e)
        {
            Data.Text += "\nCalculation Done" + "\nPrimes count: " + primesCount;
            Start.IsEnabled = true;
            StartToolbarButton.IsEnabled = true;
            StartClasic.IsEnabled = true;

        }
        private void ShowProgress(object sender, ProgressChangedEventArgs e)
        {
            // Runs on the UI thread, so touching controls here is allowed; UserState carries the
            // prime.
            progress.Value = e.ProgressPercentage;
            Data.Text += (int)e.UserState + " ";
            primesCount += 1;
            // Starts a new line after every 20 primes.
            if (primesCount % 20 == 0) Data.Text += "\n";
        }
        /// <summary>
        /// Runs on a worker thread and tests the half-open range [min, max).
        /// </summary>
        private void CalculatePrimes(object sender, DoWorkEventArgs e)
        {

            int[] values = (int[])e.Argument;
            primesCount = 0;
            int minValue = values[0];
            int maxValue = values[1];
            for (int i = minValue; i < maxValue; i++)
            {
                if (isPrime(i))
                {
                    // The percent uses integer arithmetic: with min 2 and max 1000, prime 503
                    // gives 100*501/998 = 50.
                    result.Add(i);
                    (sender as BackgroundWorker).ReportProgress(100 * (i - minValue) / (maxValue - minValue), i);
                    // Gives up the rest of the time slice between reports.
                    System.Threading.Thread.Sleep(0);
                }
            }
        }



        private void StartClasic_Click(object sender, RoutedEventArgs e)
        {
            System.Threading.Thread newThread = new System.Threading.Thread(ThreadStartMethod);
            int min = (int)Min.SelectedValue;
            int max = (int)Max.SelectedValue;
            int[] newArg = new int[2] { min, max };
            Data.Clear();
            progress.Value = 0;
            Start.IsEnabled = false;
            StartToolbarButton.IsEnabled = false;
            StartClasic.IsEnabled = false;
            newThread.Start(newArg);
        }

        /// <summary>
        /// Tests the closed range [min, max], so max itself is included, unlike CalculatePrimes.
        /// </summary>
        private void ThreadStartMethod(Object param)
        {
            int[] minAndMax = (int[])param;
            myDelegate = displayMethod;
            for (int i = minAndMax[0]; i <= minAndMax[1]; i++)
            {
                if (isPrime(i))
                {
                    // Invoke blocks until displayMethod has run on the UI thread, so each prime is
                    // appended before the next is tested.
                    this.Dispatcher.Invoke(myDelegate,
                    i, 100 * (i - minAndMax[0]) / (minAndMax[1] - minAndMax[0]));
                }
            }
            // Re-enables the buttons on the UI thread once the loop ends.
            this.Dispatcher.Invoke(() =>
            {
                Start.IsEnabled = true;
                StartToolbarButton.IsEnabled = true;
                StartClasic.IsEnabled = true;
            });
        }

        private void displayMethod(int prime, int percents)
        {
            Data.Text += prime + "\n";
            progress.Value = percents;
        }

        /// <summary>
        /// Handles 2 and even numbers directly, then divides by odd j up to the square root: 91
        /// fails at j=7, while 97 passes 3, 5 and 7 (sqrt is about 9.85).
        /// </summary>
        private bool isPrime(int value)
        {
            if (value == 2) return true;
            if (value % 2 == 0) return false;
            double upperLimit = Math.Sqrt(value);
            for (int j = 3; j <= upperLimit; j += 2)
            {
                if (value % j == 0)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
