using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;

namespace TagAccess.Models.Properties
{
	/// <summary>
	/// Device informations property class
	/// </summary>
	public class DeviceInfoProperty
	{
		/// <summary>
		/// Property identifier
		/// </summary>
		public ConfigID ID { get; set; }

		/// <summary>
		/// Property name
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// Property value (not GPIO)
		/// </summary>
		public string Value { get; set; }

		/// <summary>
		/// GPIO 2 number
		/// </summary>
		public string GPIO2
		{
			get => _gpio2;
			set => _gpio2 = value;
		}

		/// <summary>
		/// GPIO 2 image path
		/// </summary>
		public string GPIO2Image
		{
			get => _gpio2Image;
			set => _gpio2Image = value;
		}

		/// <summary>
		/// GPIO 2 image text
		/// </summary>
		public string GPIO2ImageText
		{
			get => _gpio2ImageText;
			set => _gpio2ImageText = value;
		}

		/// <summary>
		/// GPIO 3 number
		/// </summary>
		public string GPIO3
		{
			get => _gpio3;
			set => _gpio3 = value;
		}

		/// <summary>
		/// GPIO 3 image path
		/// </summary>
		public string GPIO3Image
		{
			get => _gpio3Image;
			set => _gpio3Image = value;
		}

		/// <summary>
		/// GPIO 3 image text
		/// </summary>
		public string GPIO3ImageText
		{
			get => _gpio3ImageText;
			set => _gpio3ImageText = value;
		}

		/// <summary>
		/// GPIO 4 number
		/// </summary>
		public string GPIO4
		{
			get => _gpio4;
			set => _gpio4 = value;
		}

		/// <summary>
		/// GPIO 4 image path
		/// </summary>
		public string GPIO4Image
		{
			get => _gpio4Image;
			set => _gpio4Image = value;
		}

		/// <summary>
		/// GPIO 4 image text
		/// </summary>
		public string GPIO4ImageText
		{
			get => _gpio4ImageText;
			set => _gpio4ImageText = value;
		}

		/// <summary>
		/// Value visibility flag
		/// </summary>
		public Visibility ValueVisibility { get; set; }

		/// <summary>
		/// Image visibility flag
		/// </summary>
		public Visibility ImageVisibility { get; set; }

		#region Property change notification

		/// <summary>
		/// Event handler of <see cref="PropertyChanged"/>
		/// </summary>
		public event PropertyChangedEventHandler? PropertyChanged;

		/// <summary>
		/// Raise the <see cref="PropertyChanged"/> event
		/// </summary>
		/// <param name="propertyName">Property name which changed (Default is called memeber name)</param>
		protected void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
			=> PropertyChanged?.Invoke(this, new(propertyName));

		#endregion

		/// <summary>
		/// Constructor
		/// </summary>
		public DeviceInfoProperty(ConfigID id, string name, string value)
		{
			ID = id;
			Name = name;
			Value = value;

			// A text row shows Value and hides the pin icons. The GPIO fields keep their defaults
			// of "2", "3", "4" with disabled icons and no labels.
			ValueVisibility = Visibility.Visible;
			ImageVisibility = Visibility.Collapsed;
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public DeviceInfoProperty(ConfigID id, string name, string gpio2 = "2", byte gpio2Direction = 2, byte gpio2State = 2, string gpio3 = "3", byte gpio3Direction = 2, byte gpio3State = 2, string gpio4 = "4", byte gpio4Direction = 2, byte gpio4State = 2)
		{
			ID = id;
			Name = name;
			Value = string.Empty;

			// A GPIO row hides the text and shows the three pin icons instead. Value is left
			// empty.
			ValueVisibility = Visibility.Collapsed;
			ImageVisibility = Visibility.Visible;

			GPIO2 = gpio2;
			GPIO3 = gpio3;
			GPIO4 = gpio4;

			// Input and disabled pins carry no label, so the text stays empty unless the pin is an
			// output.
			GPIO2ImageText = string.Empty;
			GPIO3ImageText = string.Empty;
			GPIO4ImageText = string.Empty;

			// Every pin starts as disabled, so any direction other than 0 or 1 (including the
			// default 2) leaves the disabled icon in place.
			GPIO2Image = _gpioDisableImage;
			GPIO3Image = _gpioDisableImage;
			GPIO4Image = _gpioDisableImage;

			// Direction 0 means input and 1 means output. The state is read only for outputs.
			switch (gpio2Direction)
			{
				case 0:
					GPIO2Image = _gpioInImage;
					break;
				case 1:
					GPIO2Image = _gpioOutImage;
					// A state of 0 gives "L" and any other value gives "H", so an output pin left
					// at the default state of 2 shows "H".
					GPIO2ImageText = gpio2State == 0 ? "L" : "H";
					break;
			}
			switch (gpio3Direction)
			{
				case 0:
					GPIO3Image = _gpioInImage;
					break;
				case 1:
					GPIO3Image = _gpioOutImage;
					GPIO3ImageText = gpio3State == 0 ? "L" : "H";
					break;
			}
			switch (gpio4Direction)
			{
				case 0:
					GPIO4Image = _gpioInImage;
					break;
				case 1:
					GPIO4Image = _gpioOutImage;
					GPIO4ImageText = gpio4State == 0 ? "L" : "H";
					break;
			}

			NotifyPropertyChanged(nameof(GPIO2));
			NotifyPropertyChanged(nameof(GPIO3));
			NotifyPropertyChanged(nameof(GPIO4));
			NotifyPropertyChanged(nameof(GPIO2Image));
			NotifyPropertyChanged(nameof(GPIO3Image));
			NotifyPropertyChanged(nameof(GPIO4Image));
			NotifyPropertyChanged(nameof(GPIO2ImageText));
			NotifyPropertyChanged(nameof(GPIO3ImageText));
			NotifyPropertyChanged(nameof(GPIO4ImageText));
		}

		/// <summary>
		/// Static fields are initialized before any instance exists, so the instance field defaults
		/// below can use these paths even though they are declared after the constructors.
		/// </summary>
		private static readonly string _gpioDisableImage = new Uri(@"pack://application:,,,/Resources/Icon/GpioDisable.png").ToString();
		private static readonly string _gpioInImage = new Uri(@"pack://application:,,,/Resources/Icon/GpioIn.png").ToString();
		private static readonly string _gpioOutImage = new Uri(@"pack://application:,,,/Resources/Icon/GpioOut.png").ToString();

		private string _gpio2 = "2";
		private string _gpio2Image = _gpioDisableImage;
		private string _gpio2ImageText = string.Empty;

		private string _gpio3 = "3";
		private string _gpio3Image = _gpioDisableImage;
		private string _gpio3ImageText = string.Empty;

		private string _gpio4 = "4";
		private string _gpio4Image = _gpioDisableImage;
		private string _gpio4ImageText = string.Empty;
	}
}
