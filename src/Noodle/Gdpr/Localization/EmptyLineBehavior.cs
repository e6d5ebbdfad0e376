namespace Noodle.Gdpr.Localization
{
    public enum EmptyLineBehavior
    {
        NoColumns,
        EmptyColumn,
        Ignore,
        EndOfFile
    }
}
