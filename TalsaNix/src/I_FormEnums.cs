namespace TalsaNix
{
    /// <summary>
    /// The agenda a form shows; I_FormUtils.CreateForm maps each one to its form.
    /// </summary>
    public enum formTypeIndex
    {
        None, Noname, Campaign, CampaignEdit, CampaignGroup, CampaignGroupEdit, CampaignMoveGroup, CampaignAdrPrev,
        CampaignRunning, CampaignStart, AddressList, AddressListEdit, Address, AddressEdit, AddressMassChange,
        AddressReturned, Setting, ScriptSetting, SettingPOP3IMAP, SettingsAutoImport, SpamSetting, Statistics, User,
        UserEdit, PasswordChange, Import, Export, BlockList, BlockListEdit, BlockListExport, BackUp, EmailReader,
        EmailReaderInfo, Log, Scheduler, SendingReport, CommandWordEdit, DBConnection, GoogleAnalytics, IEBrowser,
        WebPageGener, FormUnsubscribeAdd, FormUnsubscribed, About
    }

    /// <summary>
    /// What a form was opened for.
    /// </summary>
    public enum formOpenState { None, Browse, Insert, Edit, Copy, Selecion }

    /// <summary>
    /// The tab of FormSetting to show; NullSetting lets the form pick one that fits the start state.
    /// </summary>
    public enum settingGroup
    {
        NullSetting, BasicSetting, SMTPSetting, PopImapSetting, AutoImport, UserSetting, WordSetting, ToolsSetting, Tools,
        BackupRestoreSetting, Licence
    }

    /// <summary>
    /// Import source, in the order of the source combo box and its tab pages.
    /// </summary>
    public enum importSourceType { FileDatabase, MSSql, Firebird }

    public enum importTargetType { AddressList, BlockList }
}
