namespace ServerDatabase.Grids
{
    // Collection grids; the values match CollectionIndex.
    public enum GTypes
    {
        Land = 0,
        Air = 1,
    }
}
