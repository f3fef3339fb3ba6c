/*
 * Backs the main window of the tag list. The constructor registers the Save and New command
 * handlers, loads the tag repository from tags.xml beside the executable, and binds a filtered
 * view of its tags to the grid. The search text and the three checkboxes rebuild that view through
 * SearchFilter. A row's Play button loads that row's media, seeks to a lead-in before the start
 * time, and arms durationTimer, whose tick pauses playback near the end time. Save writes the
 * whole repository back to the same XML file, replacing it.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Windows.Threading;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Reflection;
using MediaTagModel;
using System.Threading;
using System.Runtime.Serialization.Json;
using System.Diagnostics;

namespace WpfApplication1
{
	/// <summary>
	/// Interaction logic for MainWindow.xaml
	/// </summary>
	public partial class MainWindow : System.Windows.Window
	{
		private const string TagsFileName = "tags.dat";
		private const string TagsFileNameXml = "tags.xml";
		/// <summary>
		/// Every constructor call sets this to the executable's folder. The static save and load
		/// handlers read it, so it must be assigned before InitRepository runs.
		/// </summary>
		private static string installationDirectory = null;

		/// <summary>
		/// Seconds of lead-in played before a tag's start time, as used in btnPlayItem_Click.
		/// </summary>
		private const int StartMarginSeconds = 2;
		private const int EndMarginSeconds = 2;

		private MediaTagModel.MediaItemRepository repository;

		private TimeSpan? startTag = null;
		private TimeSpan? endTag = null;
		
		/// <summary>
		/// Times the wall-clock length of a segment; its tick pauses playback through
		/// DurationTimerElapsed.
		/// </summary>
		private DispatcherTimer durationTimer = new DispatcherTimer();

		/// <summary>
		/// The default constructor
		/// </summary>
		public MainWindow()
		{
			// Class-level bindings route the toolbar's Save and New commands to static handlers.
			// Those handlers receive the window itself as sender and cast it back to reach its
			// repository.
			CommandBinding saveCommandBinding = new CommandBinding(ApplicationCommands.Save, SaveExecute, SaveCanExecute);
			CommandManager.RegisterClassCommandBinding(typeof(MainWindow), saveCommandBinding);

			CommandBinding newMediaItemCommandBinding = new CommandBinding(ApplicationCommands.New, NewMediaTagItemExecute, NewMediaTagItemCanExecute);
			CommandManager.RegisterClassCommandBinding(typeof(MainWindow), newMediaItemCommandBinding);

			InitializeComponent();

			// The tags file lives beside the executable, not in the working directory.
			FileInfo executableFile = new FileInfo(Assembly.GetExecutingAssembly().Location);
			installationDirectory = executableFile.Directory.FullName;

			// This must come after the directory lookup and before the search call below, which
			// binds repository.MediaTags to the grid.
			repository = InitRepository();

			// Passes a null event argument, which the handler ignores; the call only builds the
			// first view.
			searchTextBox_TextChanged(searchTextBox, null);

			durationTimer.Tick += new System.EventHandler(DurationTimerElapsed);
		}

		private static void NewMediaTagItemExecute(object sender, ExecutedRoutedEventArgs e)
		{
			MainWindow owner = (MainWindow)sender;
			// Appends an empty tag to the repository that the grid view was built from.
			owner.repository.AddTag(new MediaTag());
		}

		private static void NewMediaTagItemCanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = true;
		}
		/// <summary>
		/// The method that executes when ApplicationCommands.Save command 
		/// is raised for the window
		/// </summary>
		private static void SaveExecute(object sender, ExecutedRoutedEventArgs e)
		{
			MainWindow owner = (MainWindow)sender;

            // Will overwrite if the file exists.
            FileStream fs = new FileStream(System.IO.Path.Combine(installationDirectory, TagsFileNameXml), FileMode.Create);
            // Serializes the entire repository, so tags hidden by the search filter are still
            // saved.
            XmlSerializer xmlser = new XmlSerializer(typeof(MediaItemRepository));
            xmlser.Serialize(fs, owner.repository);
            fs.Close();
		}

		/// <summary>
		/// The method that determines whether ApplicationCommands.Save command 
		/// can be executed on this object
		/// </summary>
		private static void SaveCanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = true;
		}

        private static MediaItemRepository InitRepository()
        {
            MediaItemRepository tempRepo = new MediaItemRepository();
            string tagsPath = System.IO.Path.Combine(installationDirectory, TagsFileNameXml);
            // When no file exists yet, an empty repository is returned and the list starts with no
            // tags.
            if (!File.Exists(tagsPath))
                return tempRepo;
            XmlSerializer xmlser = new XmlSerializer(typeof(MediaItemRepository));
            using (FileStream fs = new FileStream(tagsPath, FileMode.Open))
            {
                XmlReaderSettings readerSettings = new XmlReaderSettings();
                // A DTD in the file makes the reader throw an XmlException instead of processing it,
                // and with no resolver nothing outside the file is fetched.
                readerSettings.DtdProcessing = DtdProcessing.Prohibit;
                readerSettings.XmlResolver = null;
                XmlReader reader = XmlReader.Create(fs, readerSettings);
                tempRepo = (MediaItemRepository)xmlser.Deserialize(reader);
            }
            return tempRepo;
        }
		#region ================= Events Handling  ===================
		private void itemsList_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
		}

		private void itemsList_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
		}

		private void StopPlayback()
		{
		}

		private void btnMute_Click(object sender, RoutedEventArgs e)
		{
		}

		private void btnNew_Click(object sender, RoutedEventArgs e)
		{
			
		}

		private void pause_MouseDown(object sender, MouseButtonEventArgs e)
		{
			// Stopping the timer as well means no later tick pauses playback again.
			mediaPlayer.Pause();
			durationTimer.Stop();
		}

		private void btnPlayItem_Click(object sender, RoutedEventArgs e)
		{
			// The row's tag arrives as the button's DataContext; any other context, or a tag with
			// no media chosen yet, skips playback.
			MediaTag tag = ((sender as Button).DataContext as MediaTag);
			if (tag is MediaTag && !String.IsNullOrEmpty(tag.MediaPath))
			{
				// Stop the previous segment and its timer first, so an old tick cannot pause the
				// new segment.
				mediaPlayer.Stop();
				durationTimer.Stop();

				this.startTag = tag.StartTag;
				this.endTag = tag.EndTag;
				// GetFullPath resolves a relative MediaPath against the current working directory.
				mediaPlayer.mediaPlayerMain.Source = new Uri(System.IO.Path.GetFullPath(tag.MediaPath));

				// This is the start minus the lead-in, clamped at zero. A start of 00:00:05 gives
				// 00:00:03, while 00:00:01 would give -00:00:01 and becomes 00:00:00.
				TimeSpan tempStartTag = tag.StartTag.Subtract(new TimeSpan(0, 0, StartMarginSeconds)) < TimeSpan.Zero ? TimeSpan.Zero : tag.StartTag.Subtract(new TimeSpan(0, 0, StartMarginSeconds));
				mediaPlayer.mediaPlayerMain.Play();
				// Position is set after Play, so playback jumps to the lead-in point.
				mediaPlayer.mediaPlayerMain.Position = tempStartTag;

				// The timer length runs from the lead-in point to the end: an end of 00:00:10 with
				// a lead-in point of 00:00:03 gives 7 seconds. It counts wall-clock time, not
				// media position.
				TimeSpan diff = tag.EndTag.Subtract(tempStartTag);
				// An end at or before the lead-in point leaves the timer off, so the segment plays
				// on.
				if (diff > TimeSpan.Zero)
				{
					this.durationTimer.Interval = diff;
					this.durationTimer.IsEnabled = true;
				}

				InitializePropertyValues();

				if (diff > TimeSpan.Zero)
				{
					this.durationTimer.Start();
				}
			}
		}

		/// <summary>
		/// Queues Pause on mediaPlayerMain's dispatcher. The timer is not stopped here, so it keeps
		/// ticking at the same interval until a pause or the next Play stops it.
		/// </summary>
		private void DurationTimerElapsed(object sender, EventArgs e)
		{
			mediaPlayer.mediaPlayerMain.Dispatcher.BeginInvoke(new ThreadStart(Pause));
		}

		private void Pause()
		{
			mediaPlayer.mediaPlayerMain.Pause();
		}

		private void InitializePropertyValues()
		{
		}

		private void ChangeMediaSpeedRatio(object sender, RoutedPropertyChangedEventArgs<double> args)
		{
		}

		private void ChangeMediaVolume(object sender, RoutedPropertyChangedEventArgs<double> args)
		{
		}

		private void Element_MediaOpened(object sender, EventArgs e)
		{
		}

		private void Element_MediaEnded(object sender, EventArgs e)
		{
		}

		private void MediaTimeChanged(object sender, EventArgs e)
		{
		}

		void SeekToMediaPosition(object sender, RoutedPropertyChangedEventArgs<double> args)
		{
		}
		#endregion

		private void timelineSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
		{

		}

		private void btnBrowseFilePath_Click(object sender, RoutedEventArgs e)
		{
			// The tag comes from the clicked row, and the chosen file replaces its MediaPath.
			MediaTag tag = ((sender as Button).DataContext as MediaTag);
			if (tag is MediaTag)
			{
				// Configure open file dialog box
				Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
				dlg.FileName = "Media Files";
				// The filter lists every file, so the choice is not limited to media types.
				dlg.Filter = "Media Files(.*)|*.*";

				// Show open file dialog box
				bool? result = dlg.ShowDialog();

				// Process open file dialog box results
				if (result == true)
				{
					string filePath = dlg.FileName;
					// LocalPath turns the dialog's file name back into a plain path, the form that
					// GetFullPath reads in btnPlayItem_Click.
					tag.MediaPath = (new Uri(filePath)).LocalPath;
				}
			}
		}

		private void searchTextBox_TextChanged(object sender, TextChangedEventArgs e)
		{
			// Each change builds a fresh view over repository.MediaTags and rebinds the grid,
			// which runs SearchFilter again on every tag.
			ListCollectionView view = new ListCollectionView(repository.MediaTags);
			view.Filter = new Predicate<object>(SearchFilter);
			itemsGrid.ItemsSource = view;
		}

		private Boolean SearchFilter(object item)
		{
			// Guards against calls made before the text box field is assigned; in that case every
			// tag is shown.
			if (searchTextBox == null)
				return true;

			String searchString = searchTextBox.Text;

			MediaTag mediaTag = (MediaTag)item;
			// Empty text shows every tag. Otherwise a tag passes if any checked field contains the
			// text, ignoring case, so "Intro" matches a primary subject of "intro scene". With all
			// boxes unchecked, no tag passes.
			if (!String.IsNullOrEmpty(searchString))
			{
				if (chkSearchPrimarySubject.IsChecked == true && !String.IsNullOrEmpty(mediaTag.PrimarySubject) && mediaTag.PrimarySubject.ToLower().Contains(searchString.ToLower()))
				{
					return true;
				}
				else if (chkSearchSecondarySubject.IsChecked == true && !String.IsNullOrEmpty(mediaTag.SecondarySubject) && mediaTag.SecondarySubject.ToLower().Contains(searchString.ToLower()))
				{
					return true;
				}
				else if (chkSearchDetails.IsChecked == true && !String.IsNullOrEmpty(mediaTag.Details) && mediaTag.Details.ToLower().Contains(searchString.ToLower()))
				{
					return true;
				}
				else
					return false;
			}
			else
				return true;

		}

		private void chkSearch_Click(object sender, RoutedEventArgs e)
		{
			// A checkbox change alters the filter, so the view is rebuilt the same way as for new
			// text.
			searchTextBox_TextChanged(searchTextBox, null);
		}

		private void btnExportCut_Click(object sender, RoutedEventArgs e)
		{
			// The delegate is invoked directly below, so the export runs on the UI thread, not on
			// a new thread.
			ParameterizedThreadStart exportMediaCuts = new ParameterizedThreadStart(ExportCutFfmpeg);
			// Order matters: ExportCutFfmpeg reads the repository at index 0 and the target folder
			// at index 1.
			object[] exportParameters =
			{
				repository, "C:\\tmpExport",
			};
			exportMediaCuts(exportParameters);
		}


		private void ExportCutFfmpeg(object parameters)
		{
			object[] argArray = (object[])parameters;
			// The as cast yields null if index 0 is not a repository, and ToString on index 1
			// gives the folder path.
			MediaItemRepository repo = argArray[0] as MediaItemRepository;
			string exportFolder = argArray[1].ToString();
			Directory.CreateDirectory(exportFolder);
			foreach (MediaTag tag in repo.MediaTags)
			{
				// Utils.GetFileExtension throws on an empty path, so a tag with no media is skipped.
				if (String.IsNullOrEmpty(tag.MediaPath))
					continue;
				// The cut is named by the tag's id and keeps its media's extension; ffmpeg reads the
				// TimeSpan text, such as 00:01:30, as a time point.
				string outputPath = System.IO.Path.Combine(exportFolder, tag.TagId.ToString() + Utils.GetFileExtension(tag.MediaPath));
				ProcessStartInfo ffmpegInfo = new ProcessStartInfo("ffmpeg", String.Format("-y -i \"{0}\" -ss {1} -to {2} \"{3}\"", tag.MediaPath, tag.StartTag, tag.EndTag, outputPath));
				ffmpegInfo.UseShellExecute = false;
				ffmpegInfo.CreateNoWindow = true;
				// Each cut ends before the next one starts.
				using (Process ffmpeg = Process.Start(ffmpegInfo))
				{
					ffmpeg.WaitForExit();
				}
			}
		}

	}
}
