/*
 * Holds one page of BoxApkInfo app records along with its paging counters.
 */
using System.Collections.Generic;

public class CmsAppCatalogList
{
	public int total;
    
	public int start;
    
	public int rows;
    
	public int length;
	
	public List<BoxApkInfo> list;
}
