using System;
using System.Collections.Generic;
using System.IO;

namespace GhostWorld.DataModel
{
	/// <summary>
	/// The monitored items of this machine: the computer, each entry of the working folder, and the
	/// processor's time.
	/// </summary>
	public class DataSource : List<Instance>
	{
		public DataSource()
		{
			Add(new Instance("Computer", Environment.MachineName));
			foreach (string path in Directory.GetFileSystemEntries(Directory.GetCurrentDirectory()))
				Add(new Instance(Directory.Exists(path) ? "Directory" : "File", Path.GetFileName(path)));
			Add(new PerformanceCounter("PerformanceCounter", "Processor", "Processor", "% Processor Time", "_Total"));
		}
	}
}
