namespace Veltatec.DataBase.Models {

  /// <summary>
  /// Collection of all options
  /// </summary>
  public class AllOptions {

    /// <summary>
    /// Bot options
    /// </summary>
    public BotOptions BotOptions { get; set; }

    /// <summary>
    /// Calculation options
    /// </summary>
    public CalcOptions CalcOptions { get; set; }

    /// <summary>
    /// Log options
    /// </summary>
    public LogOptions LogOptions { get; set; }

    /// <summary>
    /// Gazan modbus options
    /// </summary>
    public ModbusOptions ModbusOptions { get; set; }

    /// <summary>
    /// PUK communications options
    /// </summary>
    public PUKOptions PUKOptions { get; set; }

    /// <summary>
    /// Re-calculation options
    /// </summary>
    public ReCalcOptions ReCalcOptions { get; set; }

    /// <summary>
    /// Report options
    /// </summary>
    public ReportOptions ReportOptions { get; set; }

    /// <summary>
    /// Controls options
    /// </summary>
    public SchewhartOptions SchewhartOptions { get; set; }

    /// <summary>
    /// Startup options
    /// </summary>
    public StartupOptions StartupOptions { get; set; }

    /// <summary>
    /// Web options
    /// </summary>
    public WebOptions WebOptions { get; set; }
  }
}
