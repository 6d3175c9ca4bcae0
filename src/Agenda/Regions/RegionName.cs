namespace Agenda.Regions
{
    /// <summary>
    /// One value per world region. Saves store these as integers, so the values must stay.
    /// </summary>
    public enum RegionName
    {
        NorthAmerica = 0,
        CentralAmerica = 1,
        SouthAmerica = 2,
        WesternEurope = 3,
        EasternEurope = 4,
        Russia = 5,
        MiddleEast = 6,
        Africa = 7,
        SouthAsia = 8,
        EastAsia = 9,
        SoutheastAsia = 10,
        Oceania = 11
    }
}
