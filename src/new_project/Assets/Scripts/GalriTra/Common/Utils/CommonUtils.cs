using System.IO.Compression;

using UnityEngine;

using ValbeTia.Analytics;
using ValbeTia.Revision;
using BriveMex;
using BriveMex.ConfigFile;

namespace ValbeTia.Utils
{
	public enum LocaleCode
	{
        EN,
        CN
	}
}
