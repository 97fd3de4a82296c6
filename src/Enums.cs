/// <summary>
/// Enumerations shared across the game: spend kinds, currencies, boosters, shop item kinds, lands,
/// ant states and ad networks.
/// </summary>
public enum ESpendType
{
    BUY,
    UPGRADE
}

public enum EMoneyType
{
    MONEY,
    GEM
}

public enum EBoosterType
{
    SPEED_X2,
    PROFIT_X2,
    MONEY,
    GEM,
    AUTO_TAP_FOOD,
    RAIN_MONEY,
    COMBO_SPEED_PROFIT_X2
}

public enum EShopType
{
    FREE_GEM,
    RAIN_MONEY_FREE,
    RAIN_MONEY_AD,
    BOOSTER,
    IAP,
    NO_ADS,
    SHARE_FB
}

public enum ELandCategory
{
    /// <summary>
    /// Lands are numbered from 1, so the values 1 to 6 convert to LAND_1 to LAND_6.
    /// </summary>
    LAND_1 = 1,
    LAND_2 = 2,
    LAND_3 = 3,
    LAND_4 = 4,
    LAND_5 = 5,
    LAND_6 = 6
}

public enum EFoodType
{
}

public enum EAntState
{
    Going,
    Collecting,
    Coming,
    Storing
}

public enum AdNetwork
{
    Admob,
    Appodeal
}
