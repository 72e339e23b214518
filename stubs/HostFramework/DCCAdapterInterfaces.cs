// Stand-in for the scheduler's adapter interfaces: the handoff of material between a transport
// and a device, and where on the device a logical position lies.
namespace CaliperLifeSciences.Shared.DCCAdapterInterfaces
{
    public enum MovementPhase
    {
        MOVEMENT_PICK,
        MOVEMENT_PLACE
    }

    public interface IDCCAHandoff
    {
        void PrePick(string sRunId, string sMaterialName, string sMaterialType, string sPickFromResource, string sTransportResource, string sPlaceToResource, string sPhysicalPositionDescription, string sAdditionalLocationAccessInfo, ref object myParent);
        void Pick(int lStepNumber, string sRunId, string sMaterialName, string sMaterialType, string sPickFromResource, string sTransportResource, string sPlaceToResource, string sPhysicalPositionDescription, string sAdditionalLocationAccessInfo, ref object myParent);
        void PostPick(string sRunId, string sMaterialName, string sMaterialType, string sPickFromResource, string sTransportResource, string sPlaceToResource, string sPhysicalPositionDescription, string sAdditionalLocationAccessInfo, ref object myParent);
        void PrePlace(string sRunId, string sMaterialName, string sMaterialType, string sPickFromResource, string sTransportResource, string sPlaceToResource, string sPhysicalPositionDescription, string sAdditionalLocationAccessInfo, ref object myParent);
        void Place(int lStepNumber, string sRunId, string sMaterialName, string sMaterialType, string sPickFromResource, string sTransportResource, string sPlaceToResource, string sPhysicalPositionDescription, string sAdditionalLocationAccessInfo, ref object myParent);
        void PostPlace(string sRunId, string sMaterialName, string sMaterialType, string sPickFromResource, string sTransportResource, string sPlaceToResource, string sPhysicalPositionDescription, string sAdditionalLocationAccessInfo, ref object myParent);
        void GetTransferCharacteristics(MovementPhase eMovementPhase, string sMaterialName, string sMaterialType, ref bool bTransportIsPrimaryResource, ref int lNumberOfStepsForTransportRsc, ref int lNumberOfStepsForLocationRsc);
    }

    public interface IDCCALocation
    {
        void GetLocationAccessInfo(string sRunId, int lLogicalPosition, MovementPhase eMovementPhase, string sMaterialName, string sMaterialType, ref string sPhysicalPositionDescription, ref string sAdditionalLocationAccessInfo);
    }
}
