/*
 * Holds thirteen independent values (nine strings, three flags and one long), each read by its own
 * parameterless method and written by its own one-argument method. No setter validates its input,
 * and no field depends on another. An instance is filled either field by field through the setters
 * or all at once through the thirteen-argument constructor.
 */
using SBX509;
using SBSocket;
using SBSSLCommon;
using SBSSLClient;
using SBSSLServer;
using SBUtils;

#pragma warning disable 1573, 1591

	[sbx200ho("WebDAVListEntry", 2050, "")]
public class sbx200ft : sbx200ge
{
	
	private string text1;
	
	private string text2;
	
	private string text3;
	
	private string text4;
	
	private string text5;
	
	private bool flag1;
	
	private string text6;
	
	private string text7;
	
	private string text8;
	
	private long number;
	
	private bool flag2;
	
	private bool flag3;
	
	private string text9;

	/// <summary>
	/// Getters and setters pair up by field, not by letter: b() reads text1, whose setter is
	/// a(string), while b(string) writes text2, which c() reads.
	/// </summary>
	public string b()
	{
		string t = this.text1;
		return t;
	}

	public string c()
	{
		string t = this.text2;
		return t;
	}

	public string d()
	{
		string t = this.text3;
		return t;
	}

	public string e()
	{
		string t = this.text4;
		return t;
	}

	public string g()
	{
		string t = this.text5;
		return t;
	}

	public bool i()
	{
		bool t = this.flag1;
		return t;
	}

	public string m()
	{
		string t = this.text6;
		return t;
	}

	public string n()
	{
		string t = this.text7;
		return t;
	}

	public string o()
	{
		string t = this.text8;
		return t;
	}

	public long p()
	{
		long t = this.number;
		return t;
	}

	public bool q()
	{
		bool t = this.flag2;
		return t;
	}

	public bool r()
	{
		bool t = this.flag3;
		return t;
	}

	public string s()
	{
		string t = this.text9;
		return t;
	}

	public void a(string A_0)
	{
		this.text1 = A_0;
	}

	public void b(string A_0)
	{
		this.text2 = A_0;
	}

	public void c(string A_0)
	{
		this.text3 = A_0;
	}

	public void d(string A_0)
	{
		this.text4 = A_0;
	}

	public void e(string A_0)
	{
		this.text5 = A_0;
	}

	public void a(bool A_0)
	{
		this.flag1 = A_0;
	}

	public void f(string A_0)
	{
		this.text6 = A_0;
	}

	public void g(string A_0)
	{
		this.text7 = A_0;
	}

	public void h(string A_0)
	{
		this.text8 = A_0;
	}

	/// <summary>
	/// The overloads of a are told apart only by argument type: a string goes to text1, a bool to
	/// flag1 and a long to number. An int argument also resolves here, because int converts
	/// implicitly to long but not to bool or string.
	/// </summary>
	public void a(long A_0)
	{
		this.number = A_0;
	}

	public void b(bool A_0)
	{
		this.flag2 = A_0;
	}

	public void c(bool A_0)
	{
		this.flag3 = A_0;
	}

	public void i(string A_0)
	{
		this.text9 = A_0;
	}

	/// <summary>
	/// Strings start empty, so the string getters return non-null values until a setter stores
	/// null. The flags start false and number starts at zero by default.
	/// </summary>
	public sbx200ft()
	{
		this.text1 = "";
		this.text2 = "";
		this.text3 = "";
		this.text4 = "";
		this.text5 = "";
		this.text6 = "";
		this.text7 = "";
		this.text8 = "";
		this.text9 = "";
	}

	/// <summary>
	/// Arguments map to the fields in order, and none is checked, so null strings are stored as
	/// given.
	/// </summary>
	public sbx200ft(string A_0, string A_1, string A_2, string A_3, string A_4, bool A_5, string A_6, string A_7, string A_8, long A_9, bool A_10, bool A_11, string A_12)
	{
		this.text1 = A_0;
		this.text2 = A_1;
		this.text3 = A_2;
		this.text4 = A_3;
		this.text5 = A_4;
		this.flag1 = A_5;
		this.text6 = A_6;
		this.text7 = A_7;
		this.text8 = A_8;
		this.number = A_9;
		this.flag2 = A_10;
		this.flag3 = A_11;
		this.text9 = A_12;
	}

	public override void a9()
	{
		base.a9();
	}
}
