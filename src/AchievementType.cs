/// <summary>
/// Store achievements. Each name is the achievement's API name in the store.
/// </summary>
public enum AchievementType
{
    antiviolent,
    bigboss,
    chaos,
    diplomat,
    drstrangelove,
    extinguisher,
    futile,
    gatherer,
    general,
    illuminati,
    luckystreak,
    manager,
    mediamogul,
    multitasker,
    nofriends,
    peacekeeper,
    popular,
    president,
    professor,
    sparta,
    specialist,
    suntzu,
    tactitcian,
    thespread,
    thrifty,
    tinyleader,
    warbringer,
    wealthy
}
