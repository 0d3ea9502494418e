/*
 * Runs the RFID inventory screen: a start/stop command tells the tag-operations view model to
 * start or stop inventory on the device, while tag reads arrive through AddTagReadEventArgs into a
 * locked queue. An async loop started by that command empties the queue in batches, merges each
 * read into an observable table keyed by EPC (total count, RSSI, PC, TID, per-antenna counts and
 * timestamps), then recomputes the summary counters and refreshes the collection view. The current
 * InventoryOptions decide which columns are visible, how timestamps are formatted and which fields
 * the CSV export writes; Update swaps in new options and reformats the stored timestamps. Antenna
 * icons and visibility follow the device type and the reader's antenna settings. Stopping the scan
 * or losing the connection cancels the loop through a shared static CancellationTokenSource and
 * discards any reads still queued.
 */
using CommunityToolkit.Mvvm.Input;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using TagAccess.Models;
using TagAccess.Models.Config;
using TagAccess.Models.Events;
using TagAccess.Models.Properties;
using TagAccess.Services;
using TagAccess.UI.StyleSelector;
using TagAccess.Utilities;
using TagAccess.ViewModels.Dialog;
using evroBex;
using evroBex.Params;
using Application = System.Windows.Application;
using Binding = System.Windows.Data.Binding;
using DataFormats = System.Windows.DataFormats;
using Point = System.Windows.Point;
using IDataObject = System.Windows.IDataObject;
using DragDropEffects = System.Windows.DragDropEffects;
using DragEventArgs = System.Windows.DragEventArgs;
using IDropTarget = GongSolutions.Wpf.DragDrop.IDropTarget;
using DragDrop = GongSolutions.Wpf.DragDrop.DragDrop;

namespace TagAccess.ViewModels
{
    #region === ScannedDataViewModel Class ===
    /// <summary>
    /// Lifecycle is construct with options, then OnLoaded hooks the row events, and Dispose unhooks
    /// them. Between those, scans repeatedly clear and refill InventoryTableItemsProperty, and
    /// UpdateAntennaImage, Update and UpdateConnectState are the entry points other code uses to
    /// push device state in.
    /// </summary>
    public class ScannedDataViewModel : BaseViewModel, IDisposable
    {
        #region === Variable ===
        /// <summary>
        /// Producer and consumer meet here: AddTagReadEventArgs enqueues from whatever thread
        /// delivers reads, and InventoryThreadAsync dequeues. Every access locks on this queue
        /// object, and both stop paths clear it under the same lock so reads from an earlier run
        /// are never merged into a new one.
        /// </summary>
        private Queue<TagReadEventArgs> _tagReadEventQueue = new Queue<TagReadEventArgs>();  // To ensure sequential event processing
        /// <summary>
        /// Comma-separated field tokens such as "&lt;EPC&gt;,&lt;Count&gt;" taken from
        /// InventoryOptions.OutputFormat; their order is the CSV column order, and the constructor
        /// and Update refresh them.
        /// </summary>
        private string _outputFormatText = string.Empty;
        /// <summary>
        /// Set to true inside the delayed start continuation and back to false by both stop paths;
        /// nothing in this class reads it to choose a branch.
        /// </summary>
        public bool IsStartScannedData = false;

        /// <summary>
        /// Each antenna has an enabled and a disabled icon stored as pack URI strings; the
        /// AntennaNStateImagePath properties always hold one of these two strings for their
        /// antenna.
        /// </summary>
        private static readonly string _antenna1EnableImage = new Uri("pack://application:,,,/Resources/Icon/Antenna1Enable.png").ToString();
        private static readonly string _antenna1DisableImage = new Uri("pack://application:,,,/Resources/Icon/Antenna1Disable.png").ToString();
        private static readonly string _antenna2EnableImage = new Uri("pack://application:,,,/Resources/Icon/Antenna2Enable.png").ToString();
        private static readonly string _antenna2DisableImage = new Uri("pack://application:,,,/Resources/Icon/Antenna2Disable.png").ToString();
        private static readonly string _antenna3EnableImage = new Uri("pack://application:,,,/Resources/Icon/Antenna3Enable.png").ToString();
        private static readonly string _antenna3DisableImage = new Uri("pack://application:,,,/Resources/Icon/Antenna3Disable.png").ToString();
        private static readonly string _antenna4EnableImage = new Uri("pack://application:,,,/Resources/Icon/Antenna4Enable.png").ToString();
        private static readonly string _antenna4DisableImage = new Uri("pack://application:,,,/Resources/Icon/Antenna4Disable.png").ToString();

        /// <summary>
        /// Last device type passed to an UpdateAntennaImage overload; it sets how many antenna
        /// slots are shown and is handed to the options dialog.
        /// </summary>
        private DeviceType _deviceType;  // 讀寫器種類
        /// <summary>
        /// Static, so every instance shares it and each new instance overwrites it. The static
        /// SelectedCellValue setter depends on it, so a constructor must have run before any cell
        /// is selected.
        /// </summary>
        private static TagOperationsViewModel _tagOperationsViewModel;
        /// <summary>
        /// One token source per active scan: the start branch creates it when null, and the stop
        /// paths cancel it and set it back to null, so the next start always gets a fresh,
        /// uncancelled token.
        /// </summary>
        private static CancellationTokenSource cancellationTokenSource = null;   // For stop scanned
        /// <summary>
        /// Guards OnLoaded so row events are hooked only once; UpdateUI re-hooks rows only after
        /// this becomes true.
        /// </summary>
        private bool _loaded = false;
        /// <summary>
        /// Current options object; read for column visibility, the timestamp format, the export
        /// field list and the settings string shown in the options dialog.
        /// </summary>
        private InventoryOptions _inventoryOptions;

        /// <summary>
        /// Summary counters are kept as strings because they are bound directly;
        /// InventoryThreadAsync sets all of them back to "0" at the start of each scan.
        /// </summary>
        private string _uniqueTags = "0";  // 唯一標籤數量
        private string _totalReads = "0";  // 總讀取次數
        private string _avgReadRate = "0";  // 平均讀取次數

        private string _antenna1Count = "0";  // 天線1讀取數量
        private string _antenna1StateImagePath = _antenna1DisableImage;  // 天線1狀態圖片路徑
        private Visibility _antenna1Visibility = Visibility.Collapsed;  // 天線1顯示

        private string _antenna2Count = "0";  // 天線2讀取數量
        private string _antenna2StateImagePath = _antenna2DisableImage;  // 天線2狀態圖片路徑
        private Visibility _antenna2Visibility = Visibility.Collapsed;  // 天線2顯示

        private string _antenna3Count = "0";  // 天線3讀取數量
        private string _antenna3StateImagePath = _antenna3DisableImage;  // 天線3狀態圖片路徑
        private Visibility _antenna3Visibility = Visibility.Collapsed;  // 天線3顯示

        private string _antenna4Count = "0";  // 天線4讀取數量
        private string _antenna4StateImagePath = _antenna4DisableImage;  // 天線4狀態圖片路徑
        private Visibility _antenna4Visibility = Visibility.Collapsed;  // 天線4顯示

        /// <summary>
        /// One row per distinct EPC seen during the current scan. New rows are added only on the
        /// dispatcher thread, and UpdateUI(true) clears the collection when a scan starts.
        /// </summary>
        private ObservableCollection<InventoryTableProperty> _inventoryTableItemsProperty = new ObservableCollection<InventoryTableProperty>();  // 掃描資料列表
        /// <summary>
        /// Assigned from CollectionViewSource.GetDefaultView in CreateNewItem; UpdateUI refreshes
        /// it only when it is already set.
        /// </summary>
        private ICollectionView _inventoryTableItemsPropertyViewSource;  // Support Sorting, Grouping data
        /// <summary>
        /// Static backing value for SelectedCellValue, shared by every instance.
        /// </summary>
        private static object _selectedCellValue;  // 儲存選中的單元格值

        /// <summary>
        /// Fields without an initializer start at Visibility.Visible, the enum's zero value.
        /// UpdateUI never assigns the EPC, Count or RSSI columns, so those three stay visible;
        /// FirstSeen is overwritten from the options.
        /// </summary>
        private Visibility _inventoryTableEPCVisible;  // EPC顯示
        private Visibility _inventoryTableTIDVisible = Visibility.Collapsed;  // TID顯示
        private Visibility _inventoryTableCountVisible;  // 次數顯示
        private Visibility _inventoryTableRSSIVisible;  // RSSI顯示
        private Visibility _inventoryTablePCVisible = Visibility.Collapsed;  // PC顯示
        private Visibility _inventoryTableLastSeenVisible = Visibility.Collapsed;  // LastSeen顯示
        private Visibility _inventoryTableFirstSeenVisible;  // FirstSeen顯示
        private Visibility _inventoryTableA1CountVisible = Visibility.Collapsed;  // 次數顯示
        private Visibility _inventoryTableA1LastSeenVisible = Visibility.Collapsed;  // A1LastSeen顯示
        private Visibility _inventoryTableA1FirstSeenVisible = Visibility.Collapsed;  // A1FirstSeen顯示
        private Visibility _inventoryTableA2CountVisible = Visibility.Collapsed;  // 次數顯示
        private Visibility _inventoryTableA2LastSeenVisible = Visibility.Collapsed;  // A2LastSeen顯示
        private Visibility _inventoryTableA2FirstSeenVisible = Visibility.Collapsed;  // A2FirstSeen顯示

        private Visibility _inventoryTableA3CountVisible = Visibility.Collapsed;  // 次數顯示
        private Visibility _inventoryTableA3LastSeenVisible = Visibility.Collapsed;  // A3LastSeen顯示
        private Visibility _inventoryTableA3FirstSeenVisible = Visibility.Collapsed;  // A3FirstSeen顯示
        private Visibility _inventoryTableA4CountVisible = Visibility.Collapsed;  // 次數顯示
        private Visibility _inventoryTableA4LastSeenVisible = Visibility.Collapsed;  // A4LastSeen顯示
        private Visibility _inventoryTableA4FirstSeenVisible = Visibility.Collapsed;  // A4FirstSeen顯示

        /// <summary>
        /// Export starts disabled and is enabled only after a scan stops with at least one row in
        /// the table; starting a scan disables it again.
        /// </summary>
        private bool _exportEnabled = false;  // 導出狀態
        private RelayCommand _exportCommand;  // 導出命令

        /// <summary>
        /// Button caption, switched between the translated "StartScan" and "StopScan" texts as the
        /// scan state changes.
        /// </summary>
        private string _scannedDataText = General.Translate("StartScan");  // 掃描按鈕文字
        private RelayCommand _scannedDataCommand;  // 掃描命令
        /// <summary>
        /// Kept in step with the connection by UpdateConnectState: true only while the state is
        /// Connected.
        /// </summary>
        private bool _scannedDataEnabled = false;  // 掃描按鈕狀態

        /// <summary>
        /// ScannedDataCommand uses this style, not IsStartScannedData, to decide whether a click
        /// starts or stops a scan.
        /// </summary>
        private ScannedDataButtonStyle _scannedDataButtonStyle;  // 掃描按鈕樣式
        private RelayCommand _optionsCommand;  // 選項命令

        /// <summary>
        /// Like most properties below, the setter raises a change notification only when the value
        /// actually differs, so assigning the same count again does not cause a redraw.
        /// </summary>
        public string UniqueTags
        {
            get { return _uniqueTags; }
            set
            {
                if (_uniqueTags != value)
                {
                    _uniqueTags = value;
                    NotifyPropertyChanged(nameof(UniqueTags));
                }
            }
        }

        public string TotalReads
        {
            get { return _totalReads; }
            set
            {
                if (_totalReads != value)
                {
                    _totalReads = value;
                    NotifyPropertyChanged(nameof(TotalReads));
                }
            }
        }

        public string AvgReadRate
        {
            get { return _avgReadRate; }
            set 
            {
                if (_avgReadRate != value) 
                {
                    _avgReadRate = value;
                    NotifyPropertyChanged(nameof(AvgReadRate));
                }
            }
        }

        public string Antenna1Count
        {
            get { return _antenna1Count; }
            set
            {
                if (_antenna1Count != value)
                {
                    _antenna1Count = value;
                    NotifyPropertyChanged(nameof(Antenna1Count));
                }
            }
        }

        /// <summary>
        /// Holds one of antenna 1's two icon strings; only the UpdateAntennaImage overloads and
        /// their null-settings paths assign it.
        /// </summary>
        public string Antenna1StateImagePath
        {
            get { return _antenna1StateImagePath; }
            set
            {
                if (_antenna1StateImagePath != value)
                {
                    _antenna1StateImagePath = value;
                    NotifyPropertyChanged(nameof(Antenna1StateImagePath));
                }
            }
        }

        /// <summary>
        /// SetAntennaVisibility finds this property and its three siblings by reflection through
        /// the name pattern "Antenna{i}Visibility", so renaming any of them breaks that lookup.
        /// </summary>
        public Visibility Antenna1Visibility
        {
            get { return _antenna1Visibility; }
            set
            {
                if (_antenna1Visibility != value)
                {
                    _antenna1Visibility = value;
                    NotifyPropertyChanged(nameof(Antenna1Visibility));
                }
            }
        }

        public string Antenna2Count
        {
            get { return _antenna2Count; }
            set
            {
                if (_antenna2Count != value)
                {
                    _antenna2Count = value;
                    NotifyPropertyChanged(nameof(Antenna2Count));
                }
            }
        }

        public string Antenna2StateImagePath
        {
            get { return _antenna2StateImagePath; }
            set
            {
                if (_antenna2StateImagePath != value)
                {
                    _antenna2StateImagePath = value;
                    NotifyPropertyChanged(nameof(Antenna2StateImagePath));
                }
            }
        }

        public Visibility Antenna2Visibility
        {
            get { return _antenna2Visibility; }
            set
            {
                if (_antenna2Visibility != value)
                {
                    _antenna2Visibility = value;
                    NotifyPropertyChanged(nameof(Antenna2Visibility));
                }
            }
        }

        public string Antenna3Count
        {
            get { return _antenna3Count; }
            set
            {
                if (_antenna3Count != value)
                {
                    _antenna3Count = value;
                    NotifyPropertyChanged(nameof(Antenna3Count));
                }
            }
        }

        public string Antenna3StateImagePath
        {
            get { return _antenna3StateImagePath; }
            set
            {
                if (_antenna3StateImagePath != value)
                {
                    _antenna3StateImagePath = value;
                    NotifyPropertyChanged(nameof(Antenna3StateImagePath));
                }
            }
        }

        public Visibility Antenna3Visibility
        {
            get { return _antenna3Visibility; }
            set
            {
                if (_antenna3Visibility != value)
                {
                    _antenna3Visibility = value;
                    NotifyPropertyChanged(nameof(Antenna3Visibility));
                }
            }
        }

        public string Antenna4Count
        {
            get { return _antenna4Count; }
            set
            {
                if (_antenna4Count != value)
                {
                    _antenna4Count = value;
                    NotifyPropertyChanged(nameof(Antenna4Count));
                }
            }
        }

        public string Antenna4StateImagePath
        {
            get { return _antenna4StateImagePath; }
            set
            {
                if (_antenna4StateImagePath != value)
                {
                    _antenna4StateImagePath = value;
                    NotifyPropertyChanged(nameof(Antenna4StateImagePath));
                }
            }
        }

        public Visibility Antenna4Visibility
        {
            get { return _antenna4Visibility; }
            set
            {
                if (_antenna4Visibility != value)
                {
                    _antenna4Visibility = value;
                    NotifyPropertyChanged(nameof(Antenna4Visibility));
                }
            }
        }

        /// <summary>
        /// The setter notifies without an equality check. Replacing the collection leaves
        /// InventoryTableItemsPropertyViewSource on whatever view CreateNewItem last took, and it
        /// leaves the event subscriptions on the old rows in place.
        /// </summary>
        public ObservableCollection<InventoryTableProperty> InventoryTableItemsProperty
        {
            get { return _inventoryTableItemsProperty; }
            set
            {
                _inventoryTableItemsProperty = value;
                NotifyPropertyChanged(nameof(InventoryTableItemsProperty));
            }
        }

        /// <summary>
        /// Exposes the sortable view over the table; UpdateStatisticsAsync and UpdateUI call
        /// Refresh on it so the sorting picks up changed counts and timestamps.
        /// </summary>
        public ICollectionView InventoryTableItemsPropertyViewSource
        {
            get { return _inventoryTableItemsPropertyViewSource; }
            set
            {
                _inventoryTableItemsPropertyViewSource = value;
                NotifyPropertyChanged(nameof(InventoryTableItemsPropertyViewSource));
            }
        }

        /// <summary>
        /// Static so the table's cell-selection binding can reach it without an instance. On a
        /// change it first resets the EPC editor item and the result codes of the EPC, EPC-bank and
        /// kill-confirm views, plus the finding-tag UI, then stores the value and shows its tag
        /// details. The new value must be non-null, because its ToString result is passed to
        /// UpdateTagInfo.
        /// </summary>
        public static object SelectedCellValue
        {
            get { return _selectedCellValue; }
            set
            {
                if (_selectedCellValue != value)
                {
                    _tagOperationsViewModel.TagOperationViewModel.EditingEpcViewModel.ResetItem();  // 重置
                    _tagOperationsViewModel.TagOperationViewModel.EditingEpcViewModel.ResetResultCode();  // 重置
                    _tagOperationsViewModel.TagOperationViewModel.EditingEpcBankViewModel.ResetResultCode();  // 重置
                    _tagOperationsViewModel.TagOperationViewModel.KillConfirmViewModel.ResetResultCode();  // 重置
                    _tagOperationsViewModel.TagOperationViewModel.FindingTagViewModel.ResetUI(true);  // 重置

                    _selectedCellValue = value;
                    _tagOperationsViewModel.TagOperationViewModel.ReadTagViewModel.UpdateTagInfo(_selectedCellValue.ToString());  // 顯示選中的標籤資訊
                }
            }
        }

        /// <summary>
        /// The column-visibility properties below are bound to the table's columns; UpdateUI sets
        /// all of them except EPC, Count and RSSI from the "On" flags in InventoryOptions.
        /// </summary>
        public Visibility InventoryTableEPCVisible
        {
            get { return _inventoryTableEPCVisible; }
            set
            {
                if (_inventoryTableEPCVisible != value)
                {
                    _inventoryTableEPCVisible = value;
                    NotifyPropertyChanged(nameof(InventoryTableEPCVisible));
                }
            }
        }

        public Visibility InventoryTableTIDVisible
        {
            get { return _inventoryTableTIDVisible; }
            set
            {
                if (_inventoryTableTIDVisible != value)
                {
                    _inventoryTableTIDVisible = value;
                    NotifyPropertyChanged(nameof(InventoryTableTIDVisible));
                }
            }
        }

        public Visibility InventoryTableCountVisible
        {
            get { return _inventoryTableCountVisible; }
            set
            {
                if (_inventoryTableCountVisible != value)
                {
                    _inventoryTableCountVisible = value;
                    NotifyPropertyChanged(nameof(InventoryTableCountVisible));
                }
            }
        }

        public Visibility InventoryTableRSSIVisible
        {
            get { return _inventoryTableRSSIVisible; }
            set
            {
                if (_inventoryTableRSSIVisible != value)
                {
                    _inventoryTableRSSIVisible = value;
                    NotifyPropertyChanged(nameof(InventoryTableRSSIVisible));
                }
            }
        }

        public Visibility InventoryTablePCVisible
        {
            get { return _inventoryTablePCVisible; }
            set
            {
                if (_inventoryTablePCVisible != value)
                {
                    _inventoryTablePCVisible = value;
                    NotifyPropertyChanged(nameof(InventoryTablePCVisible));
                }
            }
        }

        public Visibility InventoryTableLastSeenVisible
        {
            get { return _inventoryTableLastSeenVisible; }
            set
            {
                if (_inventoryTableLastSeenVisible != value)
                {
                    _inventoryTableLastSeenVisible = value;
                    NotifyPropertyChanged(nameof(InventoryTableLastSeenVisible));
                }
            }
        }

        public Visibility InventoryTableFirstSeenVisible
        {
            get { return _inventoryTableFirstSeenVisible; }
            set
            {
                if (_inventoryTableFirstSeenVisible != value)
                {
                    _inventoryTableFirstSeenVisible = value;
                    NotifyPropertyChanged(nameof(InventoryTableFirstSeenVisible));
                }
            }
        }

        public Visibility InventoryTableA1CountVisible
        {
            get { return _inventoryTableA1CountVisible; }
            set
            {
                if (_inventoryTableA1CountVisible != value)
                {
                    _inventoryTableA1CountVisible = value;
                    NotifyPropertyChanged(nameof(InventoryTableA1CountVisible));
                }
            }
        }

        public Visibility InventoryTableA1LastSeenVisible
        {
            get { return _inventoryTableA1LastSeenVisible; }
            set
            {
                if (_inventoryTableA1LastSeenVisible != value)
                {
                    _inventoryTableA1LastSeenVisible = value;
                    NotifyPropertyChanged(nameof(InventoryTableA1LastSeenVisible));
                }
            }
        }

        public Visibility InventoryTableA1FirstSeenVisible
        {
            get { return _inventoryTableA1FirstSeenVisible; }
            set
            {
                if (_inventoryTableA1FirstSeenVisible != value)
                {
                    _inventoryTableA1FirstSeenVisible = value;
                    NotifyPropertyChanged(nameof(InventoryTableA1FirstSeenVisible));
                }
            }
        }

        public Visibility InventoryTableA2CountVisible
        {
            get { return _inventoryTableA2CountVisible; }
            set
            {
                if (_inventoryTableA2CountVisible != value)
                {
                    _inventoryTableA2CountVisible = value;
                    NotifyPropertyChanged(nameof(InventoryTableA2CountVisible));
                }
            }
        }

        public Visibility InventoryTableA2LastSeenVisible
        {
            get { return _inventoryTableA2LastSeenVisible; }
            set
            {
                if (_inventoryTableA2LastSeenVisible != value)
                {
                    _inventoryTableA2LastSeenVisible = value;
                    NotifyPropertyChanged(nameof(InventoryTableA2LastSeenVisible));
                }
            }
        }

        public Visibility InventoryTableA2FirstSeenVisible
        {
            get { return _inventoryTableA2FirstSeenVisible; }
            set
            {
                if (_inventoryTableA2FirstSeenVisible != value)
                {
                    _inventoryTableA2FirstSeenVisible = value;
                    NotifyPropertyChanged(nameof(InventoryTableA2FirstSeenVisible));
                }
            }
        }

        public Visibility InventoryTableA3CountVisible
        {
            get { return _inventoryTableA3CountVisible; }
            set
            {
                if (_inventoryTableA3CountVisible != value)
                {
                    _inventoryTableA3CountVisible = value;
                    NotifyPropertyChanged(nameof(InventoryTableA3CountVisible));
                }
            }
        }

        public Visibility InventoryTableA3LastSeenVisible
        {
            get { return _inventoryTableA3LastSeenVisible; }
            set
            {
                if (_inventoryTableA3LastSeenVisible != value)
                {
                    _inventoryTableA3LastSeenVisible = value;
                    NotifyPropertyChanged(nameof(InventoryTableA3LastSeenVisible));
                }
            }
        }

        public Visibility InventoryTableA3FirstSeenVisible
        {
            get { return _inventoryTableA3FirstSeenVisible; }
            set
            {
                if (_inventoryTableA3FirstSeenVisible != value)
                {
                    _inventoryTableA3FirstSeenVisible = value;
                    NotifyPropertyChanged(nameof(InventoryTableA3FirstSeenVisible));
                }
            }
        }

        public Visibility InventoryTableA4CountVisible
        {
            get { return _inventoryTableA4CountVisible; }
            set
            {
                if (_inventoryTableA4CountVisible != value)
                {
                    _inventoryTableA4CountVisible = value;
                    NotifyPropertyChanged(nameof(InventoryTableA4CountVisible));
                }
            }
        }

        public Visibility InventoryTableA4LastSeenVisible
        {
            get { return _inventoryTableA4LastSeenVisible; }
            set
            {
                if (_inventoryTableA4LastSeenVisible != value)
                {
                    _inventoryTableA4LastSeenVisible = value;
                    NotifyPropertyChanged(nameof(InventoryTableA4LastSeenVisible));
                }
            }
        }

        public Visibility InventoryTableA4FirstSeenVisible
        {
            get { return _inventoryTableA4FirstSeenVisible; }
            set
            {
                if (_inventoryTableA4FirstSeenVisible != value)
                {
                    _inventoryTableA4FirstSeenVisible = value;
                    NotifyPropertyChanged(nameof(InventoryTableA4FirstSeenVisible));
                }
            }
        }

        /// <summary>
        /// Bound to the export button; the stop paths set it to true only when rows exist, and the
        /// start continuation sets it to false.
        /// </summary>
        public bool ExportEnabled
        {
            get { return _exportEnabled; }
            set
            {
                if (_exportEnabled != value)
                {
                    _exportEnabled = value;
                    NotifyPropertyChanged(nameof(ExportEnabled));
                }
            }
        }

        /// <summary>
        /// Created lazily once and reused. After the save dialog returns OK it writes one CSV line
        /// for each table row in collection order. A header line, built from the export tokens, is
        /// written before the first row, so an empty table produces a file with no lines at all.
        /// </summary>
        public ICommand ExportCommand
        {
            get
            {
                return _exportCommand ?? (_exportCommand = new RelayCommand(() =>
                {
                    System.Windows.Forms.SaveFileDialog saveFileDialog = new System.Windows.Forms.SaveFileDialog();
                    saveFileDialog.Filter = "CSV files (*.csv)|*.csv";
                    saveFileDialog.FilterIndex = 1;
                    saveFileDialog.RestoreDirectory = true;

                    // Cancelling the dialog writes nothing and leaves any existing file untouched.
                    if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        string stream = saveFileDialog.FileName;
                        // Tokens are compared exactly against the case labels below, so "<EPC>,
                        // <Count>" yields a " <Count>" token that matches no case because of its
                        // leading space.
                        string[] exportFields = _outputFormatText.Split(',');

                        // Disposing the writer at the end of the block flushes and closes the
                        // file; an existing file with the chosen name is overwritten.
                        using (var writer = new StreamWriter(stream))
                        {
                            // The header is rebuilt for every row, but this flag makes sure it is
                            // written only once, just ahead of the first row's content.
                            bool isPrintHeader = true;

                            foreach (var item in InventoryTableItemsProperty)
                            {
                                string header = string.Empty;
                                string content = string.Empty;

                                foreach (var field in exportFields)
                                {
                                    if (!string.IsNullOrEmpty(field))
                                    {
                                        // Removing the angle brackets turns "<A1Count>" into the
                                        // header text "A1Count"; empty tokens, for example from a
                                        // trailing comma, add no header column.
                                        header += $"{System.Text.RegularExpressions.Regex.Replace(field, @"[<>]", "")},";
                                    }

                                    // For tokens "<EPC>,<Count>" and a row whose count is 3,
                                    // content becomes "<epc>,3," and is trimmed to "<epc>,3"
                                    // below; values are written as they are, without quoting.
                                    switch (field)
                                    {
                                        case "<RSSI>":
                                            content += $"{item.InventoryTableRSSI},";
                                            break;
                                        case "<EPC>":
                                            content += $"{item.InventoryTableEPC},";
                                            break;
                                        case "<TID>":
                                            content += $"{item.InventoryTableTID},";
                                            break;
                                        case "<Count>":
                                            content += $"{item.InventoryTableCount},";
                                            break;
                                        case "<PC>":
                                            content += $"{item.InventoryTablePC},";
                                            break;
                                        case "<LastSeen>":
                                            content += $"{item.InventoryTableLastSeen},";
                                            break;
                                        case "<FirstSeen>":
                                            content += $"{item.InventoryTableFirstSeen},";
                                            break;
                                        case "<A1Count>":
                                            content += $"{item.InventoryTableA1Count},";
                                            break;
                                        case "<A1LastSeen>":
                                            content += $"{item.InventoryTableA1LastSeen},";
                                            break;
                                        case "<A1FirstSeen>":
                                            content += $"{item.InventoryTableA1FirstSeen},";
                                            break;
                                        case "<A2Count>":
                                            content += $"{item.InventoryTableA2Count},";
                                            break;
                                        case "<A2LastSeen>":
                                            content += $"{item.InventoryTableA2LastSeen},";
                                            break;
                                        case "<A2FirstSeen>":
                                            content += $"{item.InventoryTableA2FirstSeen},";
                                            break;
                                        case "<A3Count>":
                                            content += $"{item.InventoryTableA3Count},";
                                            break;
                                        case "<A3LastSeen>":
                                            content += $"{item.InventoryTableA3LastSeen},";
                                            break;
                                        case "<A3FirstSeen>":
                                            content += $"{item.InventoryTableA3FirstSeen},";
                                            break;
                                        case "<A4Count>":
                                            content += $"{item.InventoryTableA4Count},";
                                            break;
                                        case "<A4LastSeen>":
                                            content += $"{item.InventoryTableA4LastSeen},";
                                            break;
                                        case "<A4FirstSeen>":
                                            content += $"{item.InventoryTableA4FirstSeen},";
                                            break;
                                    }
                                }

                                // Only the first row's header string is used; the same tokens give
                                // every row the same header, so the later copies are thrown away.
                                if (isPrintHeader)
                                {
                                    header = header.TrimEnd(',');  // 移除最後一個逗號
                                    writer.WriteLine(header);  // 寫入標題行
                                    isPrintHeader = false;
                                }

                                // TrimEnd removes the comma left after the last field so the line
                                // has no empty trailing column.
                                content = content.TrimEnd(',');  // 移除最後一個逗號
                                writer.WriteLine(content);  // 寫入內容
                            }
                        }
                    }
                }));
            }
        }

        /// <summary>
        /// Button caption bound to the view; set from translated text on every start or stop.
        /// </summary>
        public string ScannedDataText
        {
            get { return _scannedDataText; }
            set
            {
                if (_scannedDataText != value)
                {
                    _scannedDataText = value;
                    NotifyPropertyChanged(nameof(ScannedDataText));
                }
            }
        }

        /// <summary>
        /// Stored as an Action-based RelayCommand, so the async lambda runs as fire-and-forget.
        /// Execute returns at the first await, and a later click runs the stop branch while the
        /// polling loop from the earlier click is still looping.
        /// </summary>
        public ICommand ScannedDataCommand
        {
            get
            {
                return _scannedDataCommand ?? (_scannedDataCommand = new RelayCommand(async () =>
                {
                    if (ScannedDataButtonStyle == ScannedDataButtonStyle.StartScan)
                    {
                        // 開啟另一執行緒
                        Task.Delay(200).ContinueWith(t =>
                        {
                            IsStartScannedData = true;
                            UpdateUI(true);
                            _tagOperationsViewModel.DoInventory(true);  // Start scanned on device
                            ExportEnabled = false;
                            ScannedDataText = General.Translate("StopScan");
                            ScannedDataButtonStyle = ScannedDataButtonStyle.StopScan; // 更新為盤點狀態的樣式
                            _tagOperationsViewModel.DisableTagOperation(true);
                        }, TaskScheduler.FromCurrentSynchronizationContext());

                        // A token source left over from an earlier start that was never stopped is
                        // reused rather than replaced.
                        if (cancellationTokenSource == null)
                        {
                            // 建立新的 CancellationTokenSource 物件
                            cancellationTokenSource = new CancellationTokenSource();
                        }
                        // 取得 CancellationToken 物件
                        CancellationToken cancellationToken = cancellationTokenSource.Token;
                        // The loop keeps running until the stop branch, ResetScannedDataCommand or
                        // UpdateConnectState cancels this token; it starts right away, before the
                        // delayed UI switch above has run.
                        await InventoryThreadAsync(cancellationToken);  // Process the scanning data
                    }
                    else
                    {
                        // The device is told to stop first, so reads stop arriving before the
                        // queue is cleared below.
                        _tagOperationsViewModel.DoInventory(false);  // Stop scanned on device
                        IsStartScannedData = false;

                        // 開啟另一執行緒
                        Task.Delay(500).ContinueWith(t =>
                        {
                            if (InventoryTableItemsProperty.Count > 0)
                            {
                                ExportEnabled = true;
                            }
                            ScannedDataText = General.Translate("StartScan");
                            ScannedDataButtonStyle = ScannedDataButtonStyle.StartScan; // 更新為開始狀態的樣式
                            _tagOperationsViewModel.DisableTagOperation(false);
                        });

                        // Reads that arrived after the last batch are dropped, under the same lock
                        // the producer and consumer use.
                        lock (_tagReadEventQueue)
                        {
                            // 清除所有事件
                            _tagReadEventQueue.Clear();
                        }

                        // Cancelling only sets the flag that the loop checks at the top of each
                        // pass; its Task.Delay calls do not take the token, so the loop exits
                        // after up to about 200 ms. Nulling the field makes the next start create
                        // a new source.
                        if (cancellationTokenSource != null)
                        {
                            cancellationTokenSource.Cancel();  // 取消執行緒
                            cancellationTokenSource = null;
                        }
                    }
                }));
            }
        }

        /// <summary>
        /// Bound to the scan button's enabled state; UpdateConnectState is its only writer here.
        /// </summary>
        public bool ScannedDataEnabled
        {
            get { return _scannedDataEnabled; }
            set
            {
                if (_scannedDataEnabled != value)
                {
                    _scannedDataEnabled = value;
                    NotifyPropertyChanged(nameof(ScannedDataEnabled));
                }
            }
        }

        /// <summary>
        /// Bound to the button's style selector and also read by ScannedDataCommand to choose
        /// between starting and stopping.
        /// </summary>
        public ScannedDataButtonStyle ScannedDataButtonStyle
        {
            get { return _scannedDataButtonStyle; }
            set
            {
                if (_scannedDataButtonStyle != value)
                {
                    _scannedDataButtonStyle = value;
                    NotifyPropertyChanged(nameof(ScannedDataButtonStyle));
                }
            }
        }

        /// <summary>
        /// Opens the inventory options dialog, filled with the current options' ToString text and
        /// the last device type.
        /// </summary>
        public ICommand OptionsCommand
        {
            get
            {
                return _optionsCommand ?? (_optionsCommand = new RelayCommand(() =>
                {
                    IDialogService dialogService = new DialogService();
                    var viewModel = new InventoryOptionsDialogViewModel(_deviceType) { Settings = _inventoryOptions.ToString() };

                    // InventoryOptions 事件
                    dialogService.ShowDialog(General.Translate("InventoryOptions"), viewModel, (result) =>
                    {
                        // The dialog reports its result as a string; bool.Parse accepts only
                        // "True" or "False" in any letter case and throws on anything else. When
                        // the result is true, the edited settings are raised upward as an
                        // InventoryOptions change, and this view model does not apply them itself;
                        // new options arrive later through Update.
                        if (bool.Parse(result))
                        {
                            // 創建 PropertyChangeEventArgs 事件
                            PropertyChangeEventArgs eventArgs = new PropertyChangeEventArgs(ConfigID.InventoryOptions, viewModel.Settings)
                            {
                                ConfigType = TagAccessConfigType.InventoryOptions // 設定 ConfigType
                            };

                            // 觸發事件
                            TriggerPropertyChangeEvent(eventArgs);
                        }
                    });
                }));
            }
        }
        #endregion

        #region === Constructor ===
        /// <summary>
        /// The options must be non-null, since their OutputFormat is read at once. The static
        /// tag-operations reference is set before UpdateUI(true), which clears the still-empty
        /// table and applies the column visibility from the options.
        /// </summary>
        public ScannedDataViewModel(TagOperationsViewModel TagOperationsViewModel, InventoryOptions inventoryOptions)
        {
            _inventoryOptions = inventoryOptions;
            _outputFormatText = _inventoryOptions.OutputFormat;

            _tagOperationsViewModel = TagOperationsViewModel;
            UpdateUI(true);  // 更新UI設置
        }
        #endregion

        #region === Destructor ===
        /// <summary>
        /// The finalizer path passes false, so Dispose(bool) only marks the object disposed and
        /// does not touch the row event subscriptions.
        /// </summary>
        ~ScannedDataViewModel()
        {
            Dispose(false);
        }
        #endregion

        #region === Function ===
        // 盤點執行緒
        private async Task InventoryThreadAsync(CancellationToken cancellationToken)
        {
            // All counters restart at zero, and startTime is taken once for the whole scan;
            // ProcessTagReadEventArgs divides by the time elapsed since then to get the average
            // read rate.
            TotalReads = "0";
            UniqueTags = "0";
            AvgReadRate = "0";
            Antenna1Count = Antenna2Count = Antenna3Count = Antenna4Count = "0";  // 清空數量
            DateTime startTime = DateTime.Now;
            
            // Each pass moves every queued read into a local list while holding the lock, so the
            // producer is blocked only for that short copy, and the reads are then processed
            // outside the lock. When nothing is queued the loop sleeps 50 ms; after a batch it
            // sleeps 200 ms, so reads arriving meanwhile are merged together in the next batch.
            while (!cancellationToken.IsCancellationRequested)
            {
                // 確保事件的序列化處理
                var events = new List<TagReadEventArgs>();
                lock (_tagReadEventQueue)
                {
                    while (_tagReadEventQueue.TryDequeue(out var tagData))
                    {
                        events.Add(tagData);
                    }
                }

                if (events.Count == 0)
                {
                    await Task.Delay(50); // 空的睡眠50ms，直到下次響應
                }
                else
                {
                    // The loop is started by the command on the UI thread, and its awaits capture
                    // that context, so this processing and the property changes it raises run on
                    // the dispatcher thread.
                    foreach (var tagData in events)
                    {
                        // 處理盤點資訊到表格
                        ProcessTagReadEventArgs(tagData, startTime);
                    }
                    // 更新統計資料
                    await UpdateStatisticsAsync();

                    await Task.Delay(200); // 掃描時間設置
                }
            }
        }

        // 處理 <TAG_INFORMATION> 的資料
        private void ProcessTagReadEventArgs(TagReadEventArgs e, DateTime startTime)
        {
            // 檢查活躍標籤
            if (e == null)
            {
                // A null event is skipped before it can change the rate, the table or the
                // timestamps.
                return;
            }

            // 取得時間格式
            var timeFormat = _inventoryOptions.TimestampFormat;

            // 計算平均讀取率
            int totalCount = InventoryTableItemsProperty.Sum(item => item.InventoryTableCount);
            // The rate is computed from the counts before this read is added: a count total of 150
            // after 30 seconds gives 150 / 30.0 = "5.00". With no rows yet, the total is 0 and the
            // rate shows "0.00".
            DateTime current = DateTime.Now;
            var timeSpan = current - startTime;
            AvgReadRate = (totalCount / timeSpan.TotalSeconds).ToString("F2");

            // 轉換時間
            var rawTimestamp = current.ToString();
            // Two forms of the same moment are kept: the culture-default DateTime.ToString text as
            // the raw value that ConvertTimestamps can parse again later, and the text in the
            // configured display format.
            var timestamp = General.ConvertTimestamp(current, timeFormat);
            var epc = e.EPC;

            // 執行緒安全地更新資料
            var existingItem = _inventoryTableItemsProperty.SingleOrDefault(item => item.InventoryTableEPC == epc);
            // The lookup above uses SingleOrDefault, which throws if two rows share an EPC; this
            // method keeps EPCs unique by creating a new row only when none matches.
            if (existingItem != null)
            {
                // 如果已經存在，更新現有項目的每個屬性
                UpdateExistingItem(existingItem, e, rawTimestamp, timestamp);
            }
            else
            {
                // 如果不存在，創建新項目
                CreateNewItem(e, rawTimestamp, timestamp);
            }
        }

        // 更新現有項目
        private void UpdateExistingItem(InventoryTableProperty item, TagReadEventArgs e, string rawTime, string seenTime)
        {
            // TID and PC are filled only while still empty, so the first non-empty value read for
            // this EPC is the one that sticks.
            if (string.IsNullOrEmpty(item.InventoryTableTID))
            {
                item.InventoryTableTID = e.TID;
            }
            // The total count goes up by exactly one per read, and RSSI always shows the latest
            // read's value.
            item.InventoryTableCount += 1;  // 標籤次數+1
            item.InventoryTableRSSI = e.RSSI;
            if (string.IsNullOrEmpty(item.InventoryTablePC))
            {
                item.InventoryTablePC = e.PC;
            }

            // Raw and formatted last-seen times are updated together so that a later change of
            // format can rebuild the displayed text from the raw value.
            item.RawInventoryTableLastSeen = rawTime;
            item.InventoryTableLastSeen = seenTime;

            // 因當天線狀態只有一個可用該天線狀態為可用的天線
            switch (e.Antenna)
            {
                // Exactly one antenna count goes up per read, with antenna numbers outside 1 to 4
                // counted as antenna 1. This keeps each row's A1 to A4 counts adding up to its
                // total count.
                case 1:
                    item.InventoryTableA1Count += 1;  // A1標籤次數+1
                    item.RawInventoryTableA1LastSeen = rawTime;
                    item.InventoryTableA1LastSeen = seenTime;
                    break;
                case 2:
                    item.InventoryTableA2Count += 1;  // A2標籤次數+1
                    item.RawInventoryTableA2LastSeen = rawTime;
                    item.InventoryTableA2LastSeen = seenTime;
                    break;
                case 3:
                    item.InventoryTableA3Count += 1;  // A3標籤次數+1
                    item.RawInventoryTableA3LastSeen = rawTime;
                    item.InventoryTableA3LastSeen = seenTime;
                    break;
                case 4:
                    item.InventoryTableA4Count += 1;  // A4標籤次數+1
                    item.RawInventoryTableA4LastSeen = rawTime;
                    item.InventoryTableA4LastSeen = seenTime;
                    break;
                default:
                    item.InventoryTableA1Count += 1;  // A1標籤次數+1
                    item.RawInventoryTableA1LastSeen = rawTime;
                    item.InventoryTableA1LastSeen = seenTime;
                    break;
            }
        }

        // 創建新項目
        private void CreateNewItem(TagReadEventArgs e, string rawTime, string seenTime)
        {
            // A new row starts at count 1 with first-seen and last-seen both set to now. Only the
            // antenna that reported the read gets a count of 1 and timestamps: for antenna 3,
            // A3Count is 1 and the A3 times are set, while the other antennas stay at 0 and empty
            // strings.
            var newItem = new InventoryTableProperty
            {
                InventoryTableEPC = e.EPC,
                InventoryTableTID = e.TID,
                InventoryTableCount = 1,
                InventoryTableRSSI = e.RSSI,
                InventoryTablePC = e.PC,
                RawInventoryTableLastSeen = rawTime,
                InventoryTableLastSeen = seenTime,
                RawInventoryTableFirstSeen = rawTime,
                InventoryTableFirstSeen = seenTime,
                // 判斷是哪個天線回來的資訊
                InventoryTableA1Count = e.Antenna == 1 ? 1 : 0,
                RawInventoryTableA1LastSeen = e.Antenna == 1 ? rawTime : string.Empty,
                InventoryTableA1LastSeen = e.Antenna == 1 ? seenTime : string.Empty,
                RawInventoryTableA1FirstSeen = e.Antenna == 1 ? rawTime : string.Empty,
                InventoryTableA1FirstSeen = e.Antenna == 1 ? seenTime : string.Empty,
                InventoryTableA2Count = e.Antenna == 2 ? 1 : 0,
                RawInventoryTableA2LastSeen = e.Antenna == 2 ? rawTime : string.Empty,
                InventoryTableA2LastSeen = e.Antenna == 2 ? seenTime : string.Empty,
                RawInventoryTableA2FirstSeen = e.Antenna == 2 ? rawTime : string.Empty,
                InventoryTableA2FirstSeen = e.Antenna == 2 ? seenTime : string.Empty,
                InventoryTableA3Count = e.Antenna == 3 ? 1 : 0,
                RawInventoryTableA3LastSeen = e.Antenna == 3 ? rawTime : string.Empty,
                InventoryTableA3LastSeen = e.Antenna == 3 ? seenTime : string.Empty,
                RawInventoryTableA3FirstSeen = e.Antenna == 3 ? rawTime : string.Empty,
                InventoryTableA3FirstSeen = e.Antenna == 3 ? seenTime : string.Empty,
                InventoryTableA4Count = e.Antenna == 4 ? 1 : 0,
                RawInventoryTableA4LastSeen = e.Antenna == 4 ? rawTime : string.Empty,
                InventoryTableA4LastSeen = e.Antenna == 4 ? seenTime : string.Empty,
                RawInventoryTableA4FirstSeen = e.Antenna == 4 ? rawTime : string.Empty,
                InventoryTableA4FirstSeen = e.Antenna == 4 ? seenTime : string.Empty,
            };

            // 如果所有天線都為零則設置 A1Count 屬性為 1
            if (newItem.InventoryTableA1Count == 0 && newItem.InventoryTableA2Count == 0 && newItem.InventoryTableA3Count == 0 && newItem.InventoryTableA4Count == 0)
            {
                // When the antenna number is outside 1 to 4, for example 0, all four counts would
                // be zero, so A1Count is forced to 1 to keep the per-antenna counts adding up to
                // the total, matching the fallback in UpdateExistingItem.
                newItem.InventoryTableA1Count = 1;
            }

            // 執行緒安全操作新增
            Application.Current.Dispatcher.Invoke(() =>
            {
                // The row is hooked before it is added so that edits made to it are forwarded as
                // soon as it is visible. The add runs on the dispatcher because the collection is
                // bound to the UI. GetDefaultView returns the collection's cached default view, so
                // reassigning it on every add keeps the same view object.
                newItem.PropertyChangeEvent += OnPropertyChangeEvent;
                InventoryTableItemsProperty.Add(newItem);
                InventoryTableItemsPropertyViewSource = CollectionViewSource.GetDefaultView(InventoryTableItemsProperty);
            });
        }

        // 更新盤點統計
        private async Task UpdateStatisticsAsync()
        {
            // 更新唯一標籤數量
            UniqueTags = _inventoryTableItemsProperty.Count.ToString();

            // 更新總讀取次數
            int total = InventoryTableItemsProperty.Sum(item => item.InventoryTableCount);
            // The unique count is the number of rows, and the total is the sum of their counts:
            // rows with counts 3, 1 and 2 give UniqueTags "3" and TotalReads "6".
            TotalReads = total.ToString();

            // 更新天線計數
            Antenna1Count = InventoryTableItemsProperty.Sum(item => item.InventoryTableA1Count).ToString();
            // Each antenna total adds up that antenna's count in every row; since every read
            // increments exactly one antenna count, the four totals together equal TotalReads.
            Antenna2Count = InventoryTableItemsProperty.Sum(item => item.InventoryTableA2Count).ToString();
            Antenna3Count = InventoryTableItemsProperty.Sum(item => item.InventoryTableA3Count).ToString();
            Antenna4Count = InventoryTableItemsProperty.Sum(item => item.InventoryTableA4Count).ToString();

            // 刷新界面
            await Application.Current.Dispatcher.InvokeAsync(() =>
            {
                // A change to an item's properties does not re-sort the view by itself, so Refresh
                // is called once per batch to apply the sorting to the new counts and timestamps.
                InventoryTableItemsPropertyViewSource.Refresh();
            });
        }

        // 添加掃描到的RFID標籤事件
        public void AddTagReadEventArgs(TagReadEventArgs e)
        {
            // Entry point for incoming reads from any thread. The enqueue runs through Task.Run
            // while this caller holds the queue lock and waits for it to finish, so the call
            // returns only once the event is in the queue; events keep the order of these calls.
            lock (_tagReadEventQueue)
            {
                // 執行緒安全操作新增資料
                Task.Run(() =>
                {
                    _tagReadEventQueue.Enqueue(e);
                }).Wait();
            }
        }

        // 更新天線圖片
        public void UpdateAntennaImage(DeviceType deviceType, ReaderSetting readerSetting = null)
        {
            // The device type decides how many antenna slots are shown. A null setting sets all
            // four icons to disabled and stops there.
            _deviceType = deviceType;

            SetAntennaVisibility(General.GetAntennaSupportedList(_deviceType));

            if (readerSetting == null)
            {
                Antenna1StateImagePath = _antenna1DisableImage;
                Antenna2StateImagePath = _antenna2DisableImage;
                Antenna3StateImagePath = _antenna3DisableImage;
                Antenna4StateImagePath = _antenna4DisableImage;
                return;
            }

            // 根據讀寫器類型創建天線設置列表
            var antennaSettingsFromReaderSetting = new List<AntennaSetting>();
            switch (deviceType)
            {
                // For GLR300 the reader's antenna list is ignored, and a single newly constructed
                // AntennaSetting is used, so the icon follows that object's default Id and State.
                case DeviceType.GLR300:
                    // 如果讀寫器類型為 GLR300(桌面型) 則創建一個新的天線設置
                    AntennaSetting antennaSetting = new AntennaSetting();
                    antennaSettingsFromReaderSetting.Add(antennaSetting);
                    break;
                default:  // 天線1 ~ 天線4
                    antennaSettingsFromReaderSetting = readerSetting.AntennaSettings.Antenna;
                    break;
            }

            // 更新狀態圖片
            foreach (var setting in antennaSettingsFromReaderSetting)
            {
                var state = setting.State;

                // State must equal "On" exactly for the enabled icon; any other text, including
                // "on", shows the disabled icon. Ids outside 1 to 4 update antenna 1's icon.
                switch (setting.Id)
                {
                    case 1:
                        Antenna1StateImagePath = state == "On" ? _antenna1EnableImage : _antenna1DisableImage;
                        break;
                    case 2:
                        Antenna2StateImagePath = state == "On" ? _antenna2EnableImage : _antenna2DisableImage;
                        break;
                    case 3:
                        Antenna3StateImagePath = state == "On" ? _antenna3EnableImage : _antenna3DisableImage;
                        break;
                    case 4:
                        Antenna4StateImagePath = state == "On" ? _antenna4EnableImage : _antenna4DisableImage;
                        break;
                    default:
                        Antenna1StateImagePath = state == "On" ? _antenna1EnableImage : _antenna1DisableImage;
                        break;
                }
            }
        }

        // 更新天線圖片
        public void UpdateAntennaImage(DeviceType deviceType, List<AntennaSetting> antennaSettings = null)
        {
            // Same steps as the ReaderSetting overload, but the antenna list is passed in
            // directly; only antennas present in the list change their icon, and the others keep
            // their current one.
            _deviceType = deviceType;

            SetAntennaVisibility(General.GetAntennaSupportedList(_deviceType));

            if (antennaSettings == null)
            {
                Antenna1StateImagePath = _antenna1DisableImage;
                Antenna2StateImagePath = _antenna2DisableImage;
                Antenna3StateImagePath = _antenna3DisableImage;
                Antenna4StateImagePath = _antenna4DisableImage;
                return;
            }

            // 根據讀寫器類型創建天線設置列表
            var antennaSettingsFromReaderSetting = new List<AntennaSetting>();
            switch (deviceType)
            {
                case DeviceType.GLR300:
                    // 如果讀寫器類型為 GLR300(桌面型) 則創建一個新的天線設置
                    AntennaSetting antennaSetting = new AntennaSetting();
                    antennaSettingsFromReaderSetting.Add(antennaSetting);
                    break;
                default:  // 天線1 ~ 天線4
                    antennaSettingsFromReaderSetting = antennaSettings;
                    break;
            }

            // 更新狀態圖片
            foreach (var setting in antennaSettingsFromReaderSetting)
            {
                var state = setting.State;

                switch (setting.Id)
                {
                    case 1:
                        Antenna1StateImagePath = state == "On" ? _antenna1EnableImage : _antenna1DisableImage;
                        break;
                    case 2:
                        Antenna2StateImagePath = state == "On" ? _antenna2EnableImage : _antenna2DisableImage;
                        break;
                    case 3:
                        Antenna3StateImagePath = state == "On" ? _antenna3EnableImage : _antenna3DisableImage;
                        break;
                    case 4:
                        Antenna4StateImagePath = state == "On" ? _antenna4EnableImage : _antenna4DisableImage;
                        break;
                    default:
                        Antenna1StateImagePath = state == "On" ? _antenna1EnableImage : _antenna1DisableImage;
                        break;
                }
            }
        }

        // 更新單一天線狀態圖片
        public void UpdateAntennaImage(AntennaSetting antennaSetting)
        {
            // Updates one icon only; unlike the list overloads it leaves the device type and the
            // antenna visibility unchanged. Ids outside 1 to 4 update antenna 1, and only "On"
            // counts as enabled.
            var state = antennaSetting.State;

            switch (antennaSetting.Id)
            {
                case 1:
                    Antenna1StateImagePath = state == "On" ? _antenna1EnableImage : _antenna1DisableImage;
                    break;
                case 2:
                    Antenna2StateImagePath = state == "On" ? _antenna2EnableImage : _antenna2DisableImage;
                    break;
                case 3:
                    Antenna3StateImagePath = state == "On" ? _antenna3EnableImage : _antenna3DisableImage;
                    break;
                case 4:
                    Antenna4StateImagePath = state == "On" ? _antenna4EnableImage : _antenna4DisableImage;
                    break;
                default:
                    Antenna1StateImagePath = state == "On" ? _antenna1EnableImage : _antenna1DisableImage;
                    break;
            }
        }

        // 天線顯示設置
        private void SetAntennaVisibility(int index)
        {
            // The argument is the number of antennas the device supports; a value below 1 leaves
            // every antenna's visibility as it was.
            if (index < 1)
            {
                return;
            }

            int MaxAntennaNumber = 4;
            // With index 2, antennas 1 and 2 become Visible and antennas 3 and 4 Collapsed; values
            // above 4 simply show all four.
            for (int i = 1; i <= MaxAntennaNumber; i++)
            {
                var propertyName = $"Antenna{i}Visibility";
                // The property is looked up by its name at run time, so this loop depends on the
                // AntennaNVisibility naming pattern.
                var propertyInfo = GetType().GetProperty(propertyName);

                if (i <= index && propertyInfo != null)
                {
                    // 顯示的天線
                    propertyInfo.SetValue(this, Visibility.Visible);
                }
                else
                {
                    // 不顯示的天線
                    propertyInfo.SetValue(this, Visibility.Collapsed);
                }
            }
        }

        // 更新UI設置
        public void UpdateUI(bool resetItem = false)
        {
            // 如果為重置
            if (resetItem)
            {
                // Resetting unhooks every row and clears the table on the dispatcher; starting a
                // scan and the constructor use this, while Update does not.
                ResetUI();
            }

            // 設置UI
            InventoryTableTIDVisible = _inventoryOptions.TidEnabled == "On" ? Visibility.Visible : Visibility.Collapsed;
            // Each optional column is shown only when its option text equals "On" exactly; any
            // other value hides it.
            InventoryTablePCVisible = _inventoryOptions.PcEnabled == "On" ? Visibility.Visible : Visibility.Collapsed;
            InventoryTableLastSeenVisible = _inventoryOptions.LastSeenEnabled == "On" ? Visibility.Visible : Visibility.Collapsed;
            InventoryTableFirstSeenVisible = _inventoryOptions.FirstSeenEnabled == "On" ? Visibility.Visible : Visibility.Collapsed;
            InventoryTableA1CountVisible = _inventoryOptions.A1CountEnabled == "On" ? Visibility.Visible : Visibility.Collapsed;
            InventoryTableA1LastSeenVisible = _inventoryOptions.A1LastSeenEnabled == "On" ? Visibility.Visible : Visibility.Collapsed;
            InventoryTableA1FirstSeenVisible = _inventoryOptions.A1FirstSeenEnabled == "On" ? Visibility.Visible : Visibility.Collapsed;
            InventoryTableA2CountVisible = _inventoryOptions.A2CountEnabled == "On" ? Visibility.Visible : Visibility.Collapsed;
            InventoryTableA2LastSeenVisible = _inventoryOptions.A2LastSeenEnabled == "On" ? Visibility.Visible : Visibility.Collapsed;
            InventoryTableA2FirstSeenVisible = _inventoryOptions.A2FirstSeenEnabled == "On" ? Visibility.Visible : Visibility.Collapsed;
            InventoryTableA3CountVisible = _inventoryOptions.A3CountEnabled == "On" ? Visibility.Visible : Visibility.Collapsed;
            InventoryTableA3LastSeenVisible = _inventoryOptions.A3LastSeenEnabled == "On" ? Visibility.Visible : Visibility.Collapsed;
            InventoryTableA3FirstSeenVisible = _inventoryOptions.A3FirstSeenEnabled == "On" ? Visibility.Visible : Visibility.Collapsed;
            InventoryTableA4CountVisible = _inventoryOptions.A4CountEnabled == "On" ? Visibility.Visible : Visibility.Collapsed;
            InventoryTableA4LastSeenVisible = _inventoryOptions.A4LastSeenEnabled == "On" ? Visibility.Visible : Visibility.Collapsed;
            InventoryTableA4FirstSeenVisible = _inventoryOptions.A4FirstSeenEnabled == "On" ? Visibility.Visible : Visibility.Collapsed;

            // 將時間欄位執行緒安全地改為設定格式
            if (InventoryTableItemsProperty != null)
            {
                // Every displayed timestamp is rebuilt from its raw value in the current format,
                // so a format change also applies to rows that were already read, and the view is
                // refreshed so the new texts show.
                var timeFormat = _inventoryOptions.TimestampFormat;

                // 轉換
                foreach (var item in InventoryTableItemsProperty)
                {
                    ConvertTimestamps(item, timeFormat);
                }

                // 刷新界面
                if (InventoryTableItemsPropertyViewSource != null)
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        InventoryTableItemsPropertyViewSource.Refresh();
                    });
                }
            }

            // 註冊屬性改變事件
            if (_loaded)
            {
                // Removing before adding keeps each row subscribed exactly once, however many
                // times UpdateUI runs; before OnLoaded has run, rows are hooked only by
                // CreateNewItem.
                foreach (var item in InventoryTableItemsProperty)
                {
                    // 設置監控事件
                    item.PropertyChangeEvent -= OnPropertyChangeEvent;
                    item.PropertyChangeEvent += OnPropertyChangeEvent;
                }
            }
        }

        // 轉換時間格式
        private void ConvertTimestamps(InventoryTableProperty profile, string timestampFormat)
        {
            // The raw values were written with DateTime.ToString in the current culture, so
            // TryParse reads them back in that culture; that text has no fractional seconds, so
            // reformatted times are exact to the second. Empty raw fields fail to parse and keep
            // their displayed value, which is also empty.
            if (DateTime.TryParse(profile.RawInventoryTableLastSeen, out DateTime lastSeen))
            {
                profile.InventoryTableLastSeen = General.ConvertTimestamp(lastSeen, timestampFormat);
            }
            if (DateTime.TryParse(profile.RawInventoryTableFirstSeen, out DateTime firstSeen))
            {
                profile.InventoryTableFirstSeen = General.ConvertTimestamp(firstSeen, timestampFormat);
            }

            if (DateTime.TryParse(profile.RawInventoryTableA1LastSeen, out DateTime a1LastSeen))
            {
                profile.InventoryTableA1LastSeen = General.ConvertTimestamp(a1LastSeen, timestampFormat);
            }
            if (DateTime.TryParse(profile.RawInventoryTableA1FirstSeen, out DateTime a1FirstSeen))
            {
                profile.InventoryTableA1FirstSeen = General.ConvertTimestamp(a1FirstSeen, timestampFormat);
            }

            if (DateTime.TryParse(profile.RawInventoryTableA2LastSeen, out DateTime a2LastSeen))
            {
                profile.InventoryTableA2LastSeen = General.ConvertTimestamp(a2LastSeen, timestampFormat);
            }
            if (DateTime.TryParse(profile.RawInventoryTableA2FirstSeen, out DateTime a2FirstSeen))
            {
                profile.InventoryTableA2FirstSeen = General.ConvertTimestamp(a2FirstSeen, timestampFormat);
            }

            if (DateTime.TryParse(profile.RawInventoryTableA3LastSeen, out DateTime a3LastSeen))
            {
                profile.InventoryTableA3LastSeen = General.ConvertTimestamp(a3LastSeen, timestampFormat);
            }
            if (DateTime.TryParse(profile.RawInventoryTableA3FirstSeen, out DateTime a3FirstSeen))
            {
                profile.InventoryTableA3FirstSeen = General.ConvertTimestamp(a3FirstSeen, timestampFormat);
            }

            if (DateTime.TryParse(profile.RawInventoryTableA4LastSeen, out DateTime a4LastSeen))
            {
                profile.InventoryTableA4LastSeen = General.ConvertTimestamp(a4LastSeen, timestampFormat);
            }
            if (DateTime.TryParse(profile.RawInventoryTableA4FirstSeen, out DateTime a4FirstSeen))
            {
                profile.InventoryTableA4FirstSeen = General.ConvertTimestamp(a4FirstSeen, timestampFormat);
            }
        }

        // Update object setting.
        public void Update(InventoryOptions inventoryOptions)
        {
            // New options replace the old ones, along with the export field list; UpdateUI runs
            // without a reset, so the table is kept and only the visibility and timestamp formats
            // change.
            _inventoryOptions = inventoryOptions;
            _outputFormatText = _inventoryOptions.OutputFormat;
            UpdateUI();
        }

        // 更新刪除連接狀態
        public void UpdateConnectState(ConnectState connectState)
        {
            // The scan button is enabled only for Connected; for every other state the scan is
            // reset on the dispatcher thread, because the reset changes bound properties.
            ScannedDataEnabled = connectState == ConnectState.Connected;

            // 當刪除連線則將開始狀態的顯示改為開始
            if (!ScannedDataEnabled)
            {
                // 更新UI界面(使用 Invoke 來確保 UI 更新的執行緒安全性)
                Application.Current.Dispatcher.Invoke(() =>
                {
                    ResetScannedDataCommand();
                });
            }
        }

        // 初始化掃描鈕是為了解決ReaderSetting是為了解決異步操作
        public void ResetScannedDataCommand()
        {
            // Does the same as the command's stop branch, but at once on the calling thread, with
            // no 500 ms delay before the button and the tag operations are restored.
            _tagOperationsViewModel.DoInventory(false);  // Stop scanned on device
            IsStartScannedData = false;

            // As in the stop branch, export becomes available only when rows exist, and it is
            // never disabled here.
            if (InventoryTableItemsProperty.Count > 0)
            {
                ExportEnabled = true;
            }
            ScannedDataText = General.Translate("StartScan");
            ScannedDataButtonStyle = ScannedDataButtonStyle.StartScan; // 更新為開始狀態的樣式
            _tagOperationsViewModel.DisableTagOperation(false);

            lock (_tagReadEventQueue)
            {
                // 清除所有事件
                _tagReadEventQueue.Clear();
            }

            // Cancelling ends any running polling loop at its next check, and nulling lets the
            // next start create a new token source.
            if (cancellationTokenSource != null)
            {
                cancellationTokenSource.Cancel();  // 取消執行緒
                cancellationTokenSource = null;
            }
        }

        protected override void OnLoaded()
        {
            // Hooks rows that existed before the view loaded; the flag stops a second load from
            // subscribing them twice.
            if (!_loaded)
            {
                foreach (var item in InventoryTableItemsProperty)
                {
                    item.PropertyChangeEvent += OnPropertyChangeEvent;
                }

                _loaded = true;
            }
        }

        // OnPropertyChangeEvent 事件觸發
        private void OnPropertyChangeEvent(object sender, PropertyChangeEventArgs e)
        {
            // Before forwarding, the event is marked InventoryScannedData, so handlers can tell an
            // edited table row apart from the InventoryOptions events raised by the options
            // dialog.
            e.ConfigType = TagAccessConfigType.InventoryScannedData;
            TriggerPropertyChangeEvent(e);
        }

        private void ResetUI()
        {
            // Always clears the table as well as unhooking the rows, unlike the dispose path.
            Release(true);  // Binding release.
        }

        private void Release(bool resetUI)
        {
            // Remove monitoring events
            foreach (var item in InventoryTableItemsProperty)
            {
                // Unhooks every row so that rows still referenced elsewhere stop forwarding
                // changes to this view model.
                item.PropertyChangeEvent -= OnPropertyChangeEvent;
            }

            // Only the reset path clears the collection, and it does so on the dispatcher;
            // disposal passes false and leaves the rows in place.
            if (resetUI)
            {
                // 刷新UI界面(清空)
                Application.Current.Dispatcher.Invoke(() =>
                {
                    InventoryTableItemsProperty.Clear();
                });
            }
        }

        public void Dispose()
        {
            // Runs the managed cleanup and suppresses the finalizer, since the finalizer would do
            // no more than mark the object disposed.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected override void Dispose(bool disposing)
        {
            // Guarded by _disposed, so repeated calls do nothing; the only managed cleanup step is
            // unhooking the row events, and it runs only when disposing is true.
            if (!_disposed)
            {
                if (disposing)
                {
                    Release(false);  // Binding release.
                }

                _disposed = true;
            }
        }
        #endregion
    }
    #endregion
}
