namespace Plugin.Extension
{
  /// <summary>
  /// Глобальные значения, которые используются по всему коду плагина
  /// </summary>
  public static class Consts
  {
    /// <summary>
    /// ID модуля лицензии для данного плагина
    /// </summary>
    public const int PluginLicenseModuleId = 21016318;

    /// <summary>
    /// PIN пользователя, под которым работает плагин в iiko
    /// </summary>
    public const string IikoUserPin = "<iiko-user-pin>";
    
    /// <summary>
    /// DSN для регистрации ошибок в Sentry
    /// </summary>
    public const string SentryDsn = "https://<sentry-key>@sentry.example/49";

    /// <summary>
    /// DSN для логирования в elasticsearch
    /// </summary>
    public const string ElkUrl = "https://logs.elk.example";
    
    /// <summary>
    /// Версия плагина для Sentry
    /// </summary>
    public const string ReleaseVersion = "0.5.25";

    /// <summary>
    /// Тип версии плагина для Sentry
    /// </summary>
    public const string ReleaseType = "dev";
    
    /// <summary>
    /// Имя проекта для Sentry
    /// </summary>
    public const string ProjectName = "iiko-ixtano";
    
    /// <summary>
    /// Имя источника ошибки для Sentry
    /// </summary>
    public const string SourceName = "plugin";
    
    /// <summary>
    /// Имя плагина для Sentry
    /// </summary>
    public const string PluginName = "IxtanoPlugin";
  }
}
