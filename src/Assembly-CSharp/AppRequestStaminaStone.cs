//---------------------------------------------------------------------------------------------------------
//! @class  AppRequestStaminaStone
//!
//! @brief  聖石を使ってスタミナ全回復
//---------------------------------------------------------------------------------------------------------
public class AppRequestStaminaStone : AppRequestStaminaHealBase
{
    /// <summary>
    /// Posts to "stamina/stone", relative to the game server URL; sending, applying the reply and
    /// error handling all come from AppRequestStaminaHealBase.
    /// </summary>
    public AppRequestStaminaStone( Response response ) :
        base( response, "stamina/stone" )
    {
    }
}
