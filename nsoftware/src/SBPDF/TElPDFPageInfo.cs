/*
 * Holds one page's width, height, rotation, crop and media box coordinates, and the page
 * dictionary. All of these can only be read from outside the assembly, while code in the assembly
 * sets the internal fields directly.
 */
using SBPDFCore;
using SBBaseClasses;

namespace SBPDF
{
	public class TElPDFPageInfo : TSBDisposableBase
	{
		internal int FWidth = 0;
		
		public int Width
		{
			get
			{
				return FWidth;
			}
		}
		
		internal int FHeight = 0;
		
		public int Height
		{
			get
			{
				return FHeight;
			}
		}
		
		internal int FRotate = 0;
		
		public int Rotate
		{
			get
			{
				return FRotate;
			}
		}
		
		internal double FCropLLX = 0;
		
		public double CropLLX
		{
			get
			{
				return FCropLLX;
			}
		}
		
		internal double FCropLLY = 0;
		
		public double CropLLY
		{
			get
			{
				return FCropLLY;
			}
		}
		
		internal double FCropURX = 0;
		
		public double CropURX
		{
			get
			{
				return FCropURX;
			}
		}
		
		internal double FCropURY = 0;
		
		public double CropURY
		{
			get
			{
				return FCropURY;
			}
		}
		
		internal double FMediaLLX = 0;
		
		public double MediaLLX
		{
			get
			{
				return FMediaLLX;
			}
		}
		
		internal double FMediaLLY = 0;
		
		public double MediaLLY
		{
			get
			{
				return FMediaLLY;
			}
		}
		
		internal double FMediaURX = 0;
		
		public double MediaURX
		{
			get
			{
				return FMediaURX;
			}
		}
		
		internal double FMediaURY = 0;
		
		public double MediaURY
		{
			get
			{
				return FMediaURY;
			}
		}
		
		/// <summary>
		/// This is the page dictionary. SplitSharedAnnots reaches a page's object through its
		/// Parent.
		/// </summary>
		internal TElPDFDictionary FPageObj = null;
		
		public TElPDFDictionary PageObject
		{
			get
			{
				return FPageObj;
			}
		}
		
		public TElPDFPageInfo() : base()
		{
			FWidth = 0;
			FHeight = 0;
			FRotate = 0;
			FCropLLX = 0;
			FCropLLY = 0;
			FCropURX = 0;
			FCropURY = 0;
			FMediaLLX = 0;
			FMediaLLY = 0;
			FMediaURX = 0;
			FMediaURY = 0;
			FPageObj = null;
		}
		
		/// <summary>
		/// This drops the reference to the page dictionary before the base cleanup runs.
		/// </summary>
		public override void Destroy()
		{
			FPageObj = null;
			base.Destroy();
		}
		
		/// <summary>
		/// Returns true only when all four crop coordinates are zero, which is also the value the
		/// constructor sets.
		/// </summary>
		public bool CropBoxEmpty()
		{
			bool Result = false;
			Result = (FCropLLX == 0) && (FCropLLY == 0) && (FCropURX == 0) && (FCropURY == 0);
			return Result;
		}
	}
}
