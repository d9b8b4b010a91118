/*
 * Lists the popup variants the app can name: Single, YesNo and PencarianPasien.
 */
namespace QuaneTor.Custom;

public enum PopupType
{
    Single,
    YesNo,
    PencarianPasien,
}
