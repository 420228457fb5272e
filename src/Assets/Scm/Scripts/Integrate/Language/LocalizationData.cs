/*
 * Serializable shape of one locale's JSON: a locale id plus an array of key/value string pairs.
 */
using System;
using UnityEngine;

namespace BriveMex
{
	namespace Language
	{
		[Serializable]
		public class LocalizationData
		{
			public string localeId;
			public LocalizationItem[] items;
		}

		[Serializable]
		public class LocalizationItem
		{
			public string key;
			public string value;
		}
	}
}
