using System;
using System.Collections.Generic;
using System.Linq;

namespace TaldaLor.API.Model
{
    using TaldaLor.API.Model.EventArgs;

    /// <summary>
    /// Device class
    /// </summary>
    public class Device
    {
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the datapoints.
        /// </summary>
        /// <value>The datapoints.</value>
        public List<Datapoint> Datapoints { get; set; }

        /// <summary>
        /// Datapoint changed event.
        /// </summary>
        public event EventHandler<DatapointEventArgs> DatapointChanged;

        /// <summary>
        /// Initializes a new instance of the <see cref="Device"/> class.
        /// </summary>
        public Device() => Datapoints = new List<Datapoint>();

        /// <summary>
        /// Gets the datapoint.
        /// </summary>
        /// <returns>The datapoint.</returns>
        /// <param name="datapointName">Datapoint name.</param>
        public Datapoint GetDatapoint(string datapointName)
        {
            // Matching is by exact, case-sensitive name and returns the first match, so duplicate
            // names hide later entries. Returns null when no datapoint has the name; a datapoint
            // whose Name is null throws here.
            var dp = Datapoints.FirstOrDefault(x => x.Name.Equals(datapointName));

            // Callers must check for null before use.
            return dp;
        }

        /// <summary>
        /// Datapoint changed event.
        /// </summary>
        /// <param name="args">Arguments.</param>
        public void DoDatapointChanged(DatapointEventArgs args) => DatapointChanged?.Invoke(this, args);

        /// <summary>
        /// NACK datapoint event.
        /// </summary>
        public event EventHandler<DatapointEventArgs> NACKReceived;

        /// <summary>
        /// Does NACK datapoint received.
        /// </summary>
        /// <param name="args">Arguments.</param>
        public void DoNACKReceived(DatapointEventArgs args) => NACKReceived?.Invoke(this, args);
    }
}
