/// <summary>
/// 应用类型标签
/// </summary>
public class BoxApkGenresItem
{
	public BoxApkGenresItem(int id, string title)
	{		
		this.id = id;	
		this.title = title;
	}
	
    /// <summary>
    /// 标签类型id
    /// </summary>
    public int id;

    /// <summary>
    /// 标签类型名称
    /// </summary>
    public string title;
}
