/*
 * Manages a list of at most 50 fixed frequencies that the user adds one at a time, or that are
 * loaded through SyncFreq. Typed values must be an exact point on one of three evenly spaced
 * grids, which the constructor builds. SettingCount mirrors the list size as text after each add
 * or delete. The two Convert methods pack the list into a fixed 50-slot array, padded with zeros,
 * for serialization or for the raw uint form.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using TagAccess.Models;
using TagAccess.Models.Config;
using TagAccess.Models.Properties;
using TagAccess.Services;
using TagAccess.Utilities;
using CommunityToolkit.Mvvm.Input;

namespace TagAccess.ViewModels.Dialog
{
    public class FixedFreqDialogViewModel : BaseDialogViewModel
    {
        /// <summary>
        /// Size of the arrays produced by both Convert methods. AddFreq uses the same limit through
        /// its check of more than 49.
        /// </summary>
        private const int MAX_SUPPORT_CHANNEL = 50;

        private const int FCCstartFreq = 902750;
        private const int ETSIstartFreq = 865100;
        private const int JAPANstartFreq = 916000;
        private List<int> _supportedFreqsList = new List<int>();

        private ObservableCollection<FreqProperty> _freqs = new ObservableCollection<FreqProperty>();

        public FixedFreqDialogViewModel()
        {
            AddFreqCommand = new RelayCommand(AddFreq);
            DeleteAllCommand = new RelayCommand(DeleteAllFreq);

            // Builds 60 points per grid: steps of 500 from FCCstartFreq, and steps of 200 from
            // ETSIstartFreq and from JAPANstartFreq. For example, i = 1 gives 903250, 865300 and
            // 916200. Only values in this list pass AddFreq, so 903000 is rejected. The Contains
            // checks keep duplicates out.
            for (var i = 0; i < 60; i++)
            {
                int fccVal = FCCstartFreq + i * 500;
                if (!_supportedFreqsList.Contains(fccVal))
                {
                    _supportedFreqsList.Add(fccVal);
                }
                int etsiVal = ETSIstartFreq + i * 200;
                if (!_supportedFreqsList.Contains(etsiVal))
                {
                    _supportedFreqsList.Add(etsiVal);
                }
                int japanVal = JAPANstartFreq + i * 200;
                if (!_supportedFreqsList.Contains(japanVal))
                {
                    _supportedFreqsList.Add(japanVal);
                }
            }
            // Freqs is empty at this point, so SettingCount starts as "0".
            SettingCount = Freqs.Count().ToString();
        }

        ~FixedFreqDialogViewModel()
        {
        }

        #region Property

        public ObservableCollection<FreqProperty> Freqs
        {
            get => _freqs;
            set
            {
                _freqs = value;
                NotifyPropertyChanged("Freqs");
            }
        }


        public ICommand AddFreqCommand { get; }
        public ICommand DeleteAllCommand { get; }

        private string _settingCount;

        public string SettingCount
        {
            get => _settingCount;
            set
            {
                _settingCount = value;
                NotifyPropertyChanged("SettingCount");
            }
        }


        private string _freqValue;

        public string FreqValue
        {
            get => _freqValue;
            set
            {
                _freqValue = value;
                NotifyPropertyChanged("FreqValue");
            }
        }

        #endregion

        public string ConvertFreqsToString(ObservableCollection<FreqProperty> Freqs)
        {
            int[] result = new int[MAX_SUPPORT_CHANNEL];

            // Names that are not integers are skipped, and at most 50 are taken. Three valid names
            // give those three values followed by 47 zeros.
            var lists = Freqs.Select(f => int.TryParse(f.Name, out var value) ? value : (int?)null).Where(u => u.HasValue).Select(u => u.Value).Take(result.Length).ToArray();

            for (int i = 0; i < lists.Length; i++)
            {
                result[i] =lists[i];
            }

            // Number comes from SettingCount, which counts every item in Freqs, including any
            // whose name failed to parse.
            var fixedFreq = new FixedFreq
            {
                Number = Int32.Parse(SettingCount),
                Frequency = result
            };

            return fixedFreq.ToString();
        }

        public UInt32[] ConvertFreqsToUintArray(ObservableCollection<FreqProperty> Freqs)
        {
            uint[] result = new uint[MAX_SUPPORT_CHANNEL];

            // The same packing with uint. A negative or non-numeric name fails uint.TryParse and
            // is skipped, and the slots left over stay 0.
            var lists = Freqs.Select(f => uint.TryParse(f.Name, out var value) ? value : (uint?)null).Where(u => u.HasValue).Select(u => u.Value).Take(result.Length).ToArray();

            for (int i = 0; i < lists.Length; i++)
            {
                result[i] = lists[i];
            }

            return result;
        }

        /// <summary>
        /// Adds the value exactly as given, without the grid, duplicate or 50-item checks that
        /// AddFreq applies. Each item gets its own delete command that removes itself through
        /// DeleteFreq.
        /// </summary>
        public void SyncFreq(string freq)
        {
            var newFreq = new FreqProperty(new BaseSetting
            {
                ID = ConfigID.FixedFrequency,
                Name = freq,
                RealValue = freq
            });

            newFreq.DeleteCommand = new RelayCommand<FreqProperty>(DeleteFreq);

            Freqs.Add(newFreq);
            SettingCount = Freqs.Count().ToString();
        }

        private void AddFreq()
        {
            IDialogService dialog = new DialogService();
            // Rejects once 50 items exist, since a 51st would not fit the MAX_SUPPORT_CHANNEL
            // array.
            if (Freqs.Count() > 49) 
            {
                var viewModel = new MessageDialogViewModel
                {
                    Description = " " + General.Translate("CountIsOverflow") + " [FixedFrequency] (0~50)",
                };
                dialog.ShowDialog(General.Translate("HomeTitle"), viewModel, (result) =>
                {
                    return;
                });

            }
            else if (string.IsNullOrEmpty(FreqValue))
            {
                var viewModel = new MessageDialogViewModel
                {
                    Description = General.Translate("ValueIsEmpty") ?? "",
                };
                dialog.ShowDialog(General.Translate("HomeTitle"), viewModel, (result) =>
                {
                    return;
                });
            }
            else
            {
                // int.Parse throws on non-numeric or overflowing text; the catch turns that into
                // the ValueIsInvalid message.
                try
                {
                    // Only exact grid points are accepted; other integers get the overflow message
                    // together with the range formula text.
                    if (_supportedFreqsList.Contains(int.Parse(FreqValue)))
                    {
                        var newFreq = new FreqProperty(new BaseSetting
                        {
                            ID = ConfigID.FixedFrequency,
                            Name = FreqValue,
                            RealValue = FreqValue,
                        });

                        newFreq.DeleteCommand = new RelayCommand<FreqProperty>(DeleteFreq);


                        // Compares the raw text with the existing names, so the check catches only
                        // an exact duplicate string.
                        if (Freqs.Any(f => f.Name == FreqValue))
                        {
                            var viewModel = new MessageDialogViewModel
                            {
                                Description = General.Translate("ValueIsUsed") ?? "",
                            };
                            dialog.ShowDialog(General.Translate("HomeTitle"), viewModel, (result) =>
                            {
                                return;
                            });
                        }
                        else
                        {
                            Freqs.Add(newFreq);
                            SettingCount = Freqs.Count().ToString();
                            // The input box is cleared only after a successful add; on any error
                            // the typed text stays so it can be corrected.
                            FreqValue = string.Empty;
                        }
                    }
                    else
                    {
                        var viewModel = new MessageDialogViewModel
                        {
                            Description = General.Translate("ValueIsOverflow") + "\n\n" + General.Translate("FrequencyRangeFormula"),
                        };
                        dialog.ShowDialog(General.Translate("HomeTitle"), viewModel, (result) =>
                        {
                            return;
                        });
                    }
                }
                catch
                {
                    var viewModel = new MessageDialogViewModel
                    {
                        Description = General.Translate("ValueIsInvalid") ?? "",
                    };
                    dialog.ShowDialog(General.Translate("HomeTitle"), viewModel, (result) =>
                    {
                        return;
                    });
                }

            }
        }

        private void DeleteFreq(FreqProperty freq)
        {
            // The RelayCommand passes the item that was clicked; the count text is refreshed after
            // it is removed.
            Freqs.Remove(freq);
            SettingCount = Freqs.Count().ToString();
        }

        private void DeleteAllFreq()
        {
            Freqs.Clear();
            SettingCount = Freqs.Count().ToString();
        }
    }
}
