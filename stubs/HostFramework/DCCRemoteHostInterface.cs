// Stand-in for the scheduler's interface of a device control whose software may run on
// another machine.
namespace CaliperLifeSciences.Shared.DCCRemoteHostInterface
{
    public interface IDvRemoteHost
    {
        string HostMachine { get; set; }
    }
}
