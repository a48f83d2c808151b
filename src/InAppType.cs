/// <summary>
/// In-app types an item may belong to, with None (0) meaning none.
/// </summary>
public enum InAppType
{
    None =0,
    Flantier =1,
    Martine =2,
    Dayz =3,
    CowBoy =4
}
