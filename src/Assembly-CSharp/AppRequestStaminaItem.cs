//---------------------------------------------------------------------------------------------------------
//! @class  AppRequestStaminaItem
//!
//! @brief  回復の雫を使ってスタミナ全回復
//---------------------------------------------------------------------------------------------------------
public class AppRequestStaminaItem : AppRequestStaminaHealBase
{
    /// <summary>
    /// Posts to "stamina/item", relative to the game server URL; sending, applying the reply and
    /// error handling all come from AppRequestStaminaHealBase.
    /// </summary>
    public AppRequestStaminaItem( Response response ) :
        base( response, "stamina/item" )
    {
    }
}
