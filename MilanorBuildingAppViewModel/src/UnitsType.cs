/*
 * Three unit categories: private, common and residence.
 */
namespace Milanor.Building.App.ViewModel
{
    public enum UnitsType
    {
        Private,
        Common,
        Residence,
    }
}
