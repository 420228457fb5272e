/*
 * Lists two locales, EN and CN; US and en share EN's value.
 */
using System.IO.Compression;

using UnityEngine;

using BriveMex;

namespace ValbeTia.Utils
{
	public enum LocaleCode
	{
        EN,
        CN,
        US = EN,
        en = EN
	}
}
