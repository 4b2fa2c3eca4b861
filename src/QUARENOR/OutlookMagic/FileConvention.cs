namespace QUARENOR.OutlookMagic
{
    /// <summary>How an exported item's file is named: by subject, or by date, sender and subject.</summary>
    internal enum FileConvention
    {
        Default,
        Date_Sender_Subject
    }
}
