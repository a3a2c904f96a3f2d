namespace WindowsMobile6Client
{
/// <summary>
/// Values match the native AC line status byte; 0xFF means the state cannot be read.
/// </summary>
public enum ACLineStatus
{
      Offline = 0x00,
      Online = 0x01,
      Unknown = 0xFF
}
public enum PowerState
{
      On       = 0x00010000,
      Off      = 0x00020000,
      Critical = 0x00040000,
      Boot     = 0x00080000,
      Idle     = 0x00100000,
      Suspend  = 0x00200000,
      Reset    = 0x00800000
}
/// <summary>
/// Bit flags apart from Unknown, so Charging can combine with High, Low or Critical.
/// </summary>
public enum BatteryStatus
{
      High            = 0x01,
      Low             = 0x02,
      Critical        = 0x04,
      Charging        = 0x08,
      NoSystemBattery = 0x80,
      Unknown         = 0xFF  
}
}
