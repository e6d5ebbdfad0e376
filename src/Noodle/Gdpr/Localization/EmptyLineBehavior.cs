/*
 * Holds the single empty-line option, Ignore, for the CSV reader.
 */
namespace Noodle.Gdpr.Localization
{
    public enum EmptyLineBehavior
    {
        Ignore
    }
}
