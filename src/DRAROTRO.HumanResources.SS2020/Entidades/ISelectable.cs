/*
 * Settable selection flag exposed by grid rows such as LinhaGerarDR.
 */
namespace DRAROTRO.HumanResources.SS2020.Entities
{
    public interface ISelectable
    {
        bool Selected { get; set; }
    }
}
