/*
 * Declares a drop item setting asset and an entry type, neither of which holds any fields.
 */
using Dorrimex;
using UnityEngine;
using System;
namespace Game
{
    [Serializable]
    public class DropItemSettingData
    {

    }

    [CreateAssetMenu(menuName = "Setting/Drop Item Setting")]
    public class DropItemSetting : SettingBase<DropItemSetting>
    {

    }
}
