// Stand-in for the C++ standard library types of the native half (locale, codecvt, strings,
// lists): the managed code passes pointers to them and reads at most the first pointer of a few.
// Compiled into GraphicsEngine.
namespace std
{
	internal struct locale
	{
		internal struct id { }
		internal struct _Locimp { }
		internal struct facet { }
	}

	/// <summary>
	/// List nodes and node blocks: InitNodeList writes, and the Free*Block methods read, the first
	/// pointer.
	/// </summary>
	internal unsafe struct aw { internal void* node; }
	internal unsafe struct cj { internal void* node; }
	internal unsafe struct ck { internal void* node; }
	internal unsafe struct cr { internal void* node; }
	internal unsafe struct ct { internal void* node; }

	internal struct cn { internal struct _Bxty { } }
	internal struct co { internal struct _Bxty { } }

	internal struct bc { }
	internal struct bd { }
	internal struct bi { }
	internal struct bl { }
	internal struct bm { }
	internal struct cl { }
	internal struct cm { }
	internal struct cp { }
	internal struct cq { }
	internal struct cs { }
	internal struct cw { }
	internal struct cx { }
	internal struct cy { }
}
