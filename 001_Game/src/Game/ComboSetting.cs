/*
 * A combo setting asset holding an ordered list of combo entries.
 */
using System.Collections.Generic;
using Dorrimex;
using Dorrimex.Inspector;
using Dorrimex.Util;
using UnityEngine;

namespace Game
{
    [CreateAssetMenu(menuName = "Setting/Combo Setting")]
    public class ComboSetting : SettingBase<ComboSetting>
    {
        [Reorderable] public List<ComboSettingData> Combos;
    }
}
