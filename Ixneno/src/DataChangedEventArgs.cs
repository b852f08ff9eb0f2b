/*
 * Event data holding one settable flag, ChangedValue, which starts false.
 */
using System;

namespace Ixneno
{
	public class DataChangedEventArgs : EventArgs
	{
		public bool ChangedValue { get; set; }
		public DataChangedEventArgs()
		{
		}
	}
}
