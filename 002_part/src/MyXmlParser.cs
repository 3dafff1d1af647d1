using System;

using System.Xml;

public class MyXmlParser {
	//-------------------------------------------------------------------------------
	// 功 能：	 解析出string中正确的数据类型(具体实现)
	// 参 数：	 str_对应类型的字符串; vl_要赋值的对象（仅为了获取正确的数据类型）
	// 返回值：	 出错误返回false
	private static bool _getEntry< T > (string str, ref T vl) 
	{		
		// vl.GetType() needs a non-null vl, so reference-type targets must be initialised. The
		// type must expose a static TryParse(string, out T), or info is null and Invoke throws.
		if( typeof(T) == typeof(string) ){
			vl = (T)(object)str;
			return true;
		}
		Type t = vl.GetType();		
		Type[] paramTypes = new Type[2] {typeof(string), typeof(T).MakeByRefType()};
		System.Reflection.MethodInfo info = t.GetMethod("TryParse", paramTypes);
		// The second slot receives TryParse's out value through reflection; the initial vl is only
		// a placeholder of the right type that gets overwritten.
		object[] paramHolder = new object[2]{str, vl};
		
		if( (bool)info.Invoke(vl, paramHolder) ){
			vl = (T)paramHolder[1];
			return true;
		}
		return false;
	}

	/// <summary>
	/// 得到指定 fieldName 的数据类型（int/float/bool）
	/// </summary>
	/// <returns><c>true</c>, if child value was gotten, <c>false</c> otherwise.</returns>
	/// <param name="node">Node.</param>
	/// <param name="name">Name.</param>
	/// <param name="vl">Vl.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static bool GetChildValue< T >(XmlNode node, string name, ref T vl)
	{
		XmlNode cnode = node.SelectSingleNode(name);	//子节点
		if( cnode == null )
			return false;
		
		// XmlNode.Value is null for element nodes, so this suits attribute or text nodes; use
		// GetChildInnerText for element content.
		return _getEntry(cnode.Value, ref vl);
	}
	
	/// <summary>
	/// 得到指定节点fieldName的字符串值
	/// </summary>
	/// <returns><c>true</c>, if child inner text <c>false</c> otherwise.</returns>
	/// <param name="node">Node.</param>
	/// <param name="name">Name.</param>
	/// <param name="vl">Vl.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static bool GetChildInnerText< T >(XmlNode node, string name, ref T vl)
	{
		// Parses the node's InnerText, which includes text from all its descendants.
		XmlNode cnode = node.SelectSingleNode(name);	//子节点
		if( cnode == null )
			return false;
		
		return _getEntry(cnode.InnerText,ref vl);
	}
	
	/// <summary>
	/// 得到指定节点fieldName的字符串值
	/// </summary>
	/// <returns><c>true</c>, if child inner text was gotten, <c>false</c> otherwise.</returns>
	/// <param name="node">Node.</param>
	/// <param name="name">Name.</param>
	/// <param name="vl">Vl.</param>
	/// <typeparam name="String">The 1st type parameter.</typeparam>
	public static bool GetChildInnerText< String >(XmlNode node, string name, ref string vl)
	{
		// This string overload copies the text without parsing; an empty string still counts as
		// found.
		XmlNode cnode = node.SelectSingleNode(name);	//子节点
		if( cnode == null )
			return false;
		
		vl = cnode.InnerText;
		return true;
	}
	
	/// <summary>
	/// Gets the node attribe value.
	/// </summary>
	/// <returns><c>true</c>, if node attribe value was gotten, <c>false</c> otherwise.</returns>
	/// <param name="node">Node.</param>
	/// <param name="attribe">Attribe.</param>
	/// <param name="vl">Vl.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static bool GetNodeAttribeValue< T >(XmlNode node, string attribe, ref T vl)
	{
		// The cast throws if node is not an XmlElement. GetAttribute returns an empty string when
		// the attribute is missing, so a missing attribute and an empty one both return false.
		string tv = ((XmlElement)node).GetAttribute(attribe);		
		if( tv == null || tv == "" )
			return false;
		
		return _getEntry(tv, ref vl);
	}
	
	/// <summary>
	/// Gets the node attribe value.
	/// </summary>
	/// <returns><c>true</c>, if node attribe value was gotten, <c>false</c> otherwise.</returns>
	/// <param name="node">Node.</param>
	/// <param name="attribe">Attribe.</param>
	/// <param name="vl">Vl.</param>
	/// <typeparam name="String">The 1st type parameter.</typeparam>
	public static bool GetNodeAttribeValue< String >(XmlNode node, string attribe, ref string vl)
	{
		string tv = ((XmlElement)node).GetAttribute(attribe);		
		if( tv == null || tv == "" )
			return false;
		
		vl = tv;
		return true;
	}
};
