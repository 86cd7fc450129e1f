/*
 * Bands a QSO can be on, in rising frequency. The order matters: QSO's band-edge table is a
 * SortedList keyed by these values, and band lookup walks it from the lowest value up. A new band
 * must therefore be inserted in frequency order.
 */
namespace LogConv
{
	public enum BandType
	{
        BandUnknown,    
        Band2190M,      
        Band160M,       
        Band80M,        
        Band60M,        
        Band40M,        
        Band30M,        
        Band20M,        
        Band17M,        
        Band15M,        
        Band12M,        
        Band10M,        
        Band6M,         
        Band4M,         
        Band2M,         
        Band219,        
        Band222,        
        Band432,        
        Band902,        
        Band1G,         
        Band2G,         
        Band3G,         
        Band5G,         
        Band10G,        
        Band24G,        
        Band47G,        
        Band76G,        
        Band119G,       
        Band142G,       
        Band241G,       
        BandLight,      
    }
}
