/*
 * A serializable pair of a sheet's display name and numeric id.
 */
using System;

namespace Assets.SimpleLocalization
{
    [Serializable]
    public struct Sheet
    {
        public string Name;
        public long Id;
    }
}
