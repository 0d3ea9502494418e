/*
 * Carries a reader model and a map of configuration IDs to string values, which ToReaderSetting
 * copies into a ReaderSetting; Dispose, guarded to run once, clears and nulls the map, so Add and
 * ToReaderSetting must be called before it.
 */
using System;
using System.Collections.Generic;

namespace TagAccess.Models.Events
{
	public class ReaderSettingEventArgs : EventArgs
	{
		private bool _disposed;
		public evroBex.DeviceType Model
		{
			get; set;
		}
		public Dictionary<ConfigID,string> Settings
		{
			get; set;
		}
		public ReaderSettingEventArgs()
		{
			Settings = new Dictionary<ConfigID,string>();
		}
		~ReaderSettingEventArgs()
		{
			Dispose(false);
		}

		public void Add(ConfigID id, string value)
		{
			// Adding an id that is already present throws ArgumentException, because
			// Dictionary.Add does not overwrite.
			Settings.Add(id,value);
		}

		public ReaderSetting ToReaderSetting() {
			var setting = new ReaderSetting {Model = Model};
			foreach (var kv in Settings)
			{
				setting.Add(kv.Key, kv.Value);
			}
			return setting;
		}
		
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected void Dispose(bool disposing)
		{
			
			if (!_disposed)
			{
				if (Settings != null)
				{
					Settings.Clear();
					Settings = null;
				}

				_disposed = true;
			}
		}
	}
}
