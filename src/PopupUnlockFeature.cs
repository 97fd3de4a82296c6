/*
 * Shows the title and description of an unlocked feature, taken from a fixed table, then opens the
 * popup.
 */
using System.Collections.Generic;
using UnityEngine.UI;

public class PopupUnlockFeature : BasePopup
{
    public Text TitleText;
    public Text DescText;

    /// <summary>
    /// Entry 0 is the title and entry 1 the description. A feature with no entry makes the lookup
    /// in Show throw KeyNotFoundException.
    /// </summary>
    private static readonly Dictionary<EUnlockFeature, string[]> Texts = new Dictionary<EUnlockFeature, string[]>
    {
        { EUnlockFeature.TAP_FOOD, new[] { "Tap Food", "Tap the food to earn money." } },
        { EUnlockFeature.TAP_ANT, new[] { "Tap Ant", "Tap an ant to make it run faster." } },
        { EUnlockFeature.BOOSTER, new[] { "Booster", "Catch the booster transport for a reward." } },
        { EUnlockFeature.NEST_UPGRADE, new[] { "Nest Upgrade", "Unlock nests to earn more." } },
        { EUnlockFeature.RAIN_MONEY, new[] { "Rain Money", "Get Rain Money in the shop." } },
        { EUnlockFeature.SWIPE_OR_HOLD, new[] { "Swipe or Hold", "Swipe or hold on the food to collect." } },
        { EUnlockFeature.DOUBLE_AUTO_TAP, new[] { "Double Auto Tap", "Auto Tap Food boosters last longer." } },
        { EUnlockFeature.RAIN_MONEY_2H, new[] { "Rain Money 2H", "Rain Money brings more money." } }
    };

    public void Show(EUnlockFeature feature)
    {
        TitleText.text = Texts[feature][0];
        DescText.text = Texts[feature][1];
        base.Show();
    }
}
