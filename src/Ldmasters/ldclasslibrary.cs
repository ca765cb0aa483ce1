namespace Ldmasters
{
    /// <summary>
    /// The masters session object that getFinancialsummary and getFinForsummary take; they use
    /// none of its members.
    /// </summary>
    public class ldclasslibrary
    {
    }
}
