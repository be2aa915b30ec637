/*
 * Carries one Datapoint to event handlers; the datapoint can be set only through the constructor.
 */
using System;

namespace TaldaLor.API.Model.EventArgs {
	public class DatapointEventArgs : System.EventArgs {
		public Datapoint Datapoint { get; private set; }

		public DatapointEventArgs(Datapoint datapoint) {
			Datapoint = datapoint;
		}
	}
}
