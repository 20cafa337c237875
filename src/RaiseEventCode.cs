// NetworkManagerCustom.OnPhotonRaiseEvent 가 받는 byte 값
public enum RaiseEventCode
{
    PlayerEnterEvent = 0,
    PlayerEnterOrExitEvent = 1,
    ResetZombieModeRound = 2,
    ChangeSomeOneToZombie = 3
}
