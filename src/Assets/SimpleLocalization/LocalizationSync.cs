/*
 * Holds inspector settings for fetching spreadsheet sheets as CSV: the table id, the sheets to
 * fetch and a folder to save into.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Assets.SimpleLocalization
{
    [ExecuteInEditMode]
    public class LocalizationSync : MonoBehaviour
    {
        public string TableId;
        public Sheet[] Sheets;
        public Object SaveFolder;

        private const string UrlPattern = "https://docs.google.com/spreadsheets/d/{0}/export?format=csv&gid={1}";
    }
}
