/*
 * These helpers work on native structures through raw pointers. They read a transmit session
 * header into a stream and report frame timing and bitmap buffer sizes. They implement a growable
 * array of frame pointers whose words sit at offsets 0, 4 and 8 (first, last and end of storage),
 * with the allocator at offset 12. The shell manager calls thin SYSTEM_ wrappers only when a
 * device id is set. A CSICPConnector is reference counted and runs start-up and teardown of the
 * BTIL, system and file layers. Its capture-mutex-guarded m_pRequestBuf is written by ScreenDataCB
 * and freed by ConnectorTerminateCallback. Request callbacks report through a ref-counted CBData
 * that signals an event, and a head-node tree is torn down with TreeErase.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using std;
using TreeNode = std.TreeNodes._Node;

internal partial class Module1
{
	/// <summary>
	/// Overlays an XMitSession on pBuf and widens its 16- and 8-bit fields into the stream's 32-bit
	/// fields before resetting the stream. The result is the constant 20 and dwBufSize is not
	/// compared, so pBuf must already hold a whole XMitSession.
	/// </summary>
	internal static unsafe uint StreamReadSessionHeader(CPSLSICPStream* p, byte* pBuf, uint dwBufSize)
	{
		XMitSession* ptXMitSession;
		
		ptXMitSession = (XMitSession*)(pBuf);
		p -> w32XMitSrcID = ptXMitSession ->w16XMitSrcID;
		p -> w32XMitPayLoadTypeCode = ptXMitSession ->w16XMitPayLoadTypeCode;
		p -> w32XMitQnPriority = ptXMitSession ->w8XMitQnPriority;
		p -> w32XMitTxnOption = ptXMitSession ->w16XMitOption;
		StreamReset(p);
		return 20;
	}
	
	/// <summary>
	/// Sets only the frame id and the owning stream; other frame fields are left as they are.
	/// </summary>
	internal static unsafe void InitFrame(CPSLSICPFrame* p, int nID, CPSLSICPStream* pParent)
	{
		p -> nFrameID = nID;
		p -> pParent = pParent;
	}
	
	/// <summary>
	/// Either out pointer may be null, and that value is then skipped. The result is always 0. Both
	/// values are cast to uint, so a negative field wraps to a large number.
	/// </summary>
	internal static unsafe int GetFrameTiming(CPSLSICPFrame* p, uint* pdwStart, uint* pdwDuration)
	{
		if (( pdwStart != null ))
		{
			*pdwStart = (uint)(p -> nTimestamp);
		}
		if (( pdwDuration != null ))
		{
			*pdwDuration = (uint)(p -> nOriginalTicksDuration);
		}
		return 0;
	}
	
	internal static unsafe uint GetFrameDataType(CPSLSICPFrame* p)
	{
		return (uint)(p -> nDataType);
	}
	
	/// <summary>
	/// True for every data type except 16.
	/// </summary>
	internal static unsafe bool bcr(CPSLSICPFrame* p)
	{
		return ( p -> nDataType != 16 );
	}
	
	/// <summary>
	/// A two-call size query. With pInfo or pPayloadBuf null, the required colour-table size and/or
	/// payload size is written and 1 is returned. With both set, the caller's capacities in
	/// *pnColorTabSize and *pdwSize are checked. If both fit, they are overwritten with the exact
	/// needs and 0 is returned; otherwise the result is GENERIC_FAILURE. The payload size depends
	/// only on nPitch and dy.
	/// </summary>
	internal static unsafe int GetFrameBitmapSizes(CPSLSICPFrame* p, int dx, int dy, int nDepth, int nPitch, int nBPP,
										tagBITMAPINFO* pInfo, int* pnColorTabSize, void* pPayloadBuf, uint* pdwSize)
	{
		int nCTS;
		int dwSize;
		
		{
			// Both count pointers are required in every mode, because each mode reads or writes
			// through them.
			if (( pnColorTabSize == null || pdwSize == null ))
			{
				return (int)ConnectAL.ErrorCode.GENERIC_FAILURE;
			}
			// Row pitch times rows. For example, nPitch 2560 and dy 480 give 1,228,800 bytes.
			// Depth 16 then adds a 12-byte colour table, and depth 24 needs none.
			dwSize = nPitch * dy;
			if (( nDepth == 15 || nDepth == 16 ))
			{
				nCTS = 12;
			}
			else
			{
				nCTS = 0;
			}
			// Query mode: only the null output selects which size is reported, so a caller passing
			// both null gets both sizes.
			if (( pInfo == null || pPayloadBuf == null ))
			{
				if (( pInfo == null ))
				{
					*pnColorTabSize = nCTS;
				}
				if (( pPayloadBuf == null ))
				{
					*pdwSize = (uint)dwSize;
				}
				return 1;
			}
			else if (( *pnColorTabSize < nCTS || (int)*pdwSize < dwSize ))
			{
				// Either capacity the caller passed in is smaller than the size computed above, so
				// nothing is written back.
				return (int)ConnectAL.ErrorCode.GENERIC_FAILURE;
			}
			else
			{
				*pnColorTabSize = nCTS;
				*pdwSize = (uint)dwSize;
				// On success the caller's capacities are replaced by the exact sizes used.
				return 0;
			}
		}
	}
	
	/// <summary>
	/// The begin iterator starts at the word at offset 0, the first element slot.
	/// </summary>
	internal static unsafe FrameVectorIterator* FrameVectorBegin(FrameVector* p, FrameVectorIterator* result)
	{
		InitFrameVectorIterator(result, *(CPSLSICPFrame***)(p), (_Container_base0*)p);
		return result;
	}
	
	/// <summary>
	/// The end iterator starts at the word at offset 4, one slot past the last element.
	/// </summary>
	internal static unsafe FrameVectorIterator* FrameVectorEnd(FrameVector* p, FrameVectorIterator* result)
	{
		InitFrameVectorIterator(result, *(CPSLSICPFrame***)((nint)p + 4), (_Container_base0*)p);
		return result;
	}
	
	/// <summary>
	/// Each slot is a 4-byte pointer, so the count is the byte distance shifted right by 2. For
	/// example, first 0x1000 and last 0x100C give 3 elements.
	/// </summary>
	internal static unsafe uint FrameVectorSize(FrameVector* p)
	{
		return (uint)((uint)(*(int*)((nint)p + 4) - *(int*)(p)) >> 2);
	}
	
	internal static unsafe CPSLSICPFrame** FrameVectorAt(FrameVector* p, uint _Pos)
	{
		// Only this accessor checks the position. An index at or past the element count goes to
		// the range-error path; FrameVectorAtUnchecked below does no check.
		if (( FrameVectorSize(p) <= _Pos ))
		{
			FrameVectorRangeError(p);
		}
		// The slot address is the first-element address plus 4 bytes per position.
		return (CPSLSICPFrame**)(*(int*)(p) + ( _Pos * 4 ));
	}
	
	/// <summary>
	/// The same address computation as FrameVectorAt, with no bounds test, so _Pos must be below
	/// FrameVectorSize.
	/// </summary>
	internal static unsafe CPSLSICPFrame** FrameVectorAtUnchecked(FrameVector* p, uint _Pos)
	{
		return (CPSLSICPFrame**)(*(int*)(p) + ( _Pos * 4 ));
	}
	
	/// <summary>
	/// Appends one pointer value. When _Val points into the vector's own storage, its slot index is
	/// saved first, because FrameVectorReserve may move the block. The source is then re-read from
	/// the new base. For example, _Val at slot 2 gives offInMap 2, and after a reallocation the
	/// source is the new first + 8.
	/// </summary>
	internal static unsafe void FrameVectorPushBack(FrameVector* p, CPSLSICPFrame** _Val)
	{
		if (( FrameVectorInside(p, AddressOfFramePointer(_Val)) ))
		{
			uint offInMap = (uint)((uint)((nint)AddressOfFramePointer(_Val) - *(int*)(p)) >> 2);
			// Last equal to end of storage means there is no spare slot, so one more is reserved
			// before writing.
			if (( *(int*)((nint)p + 4) == *(int*)((nint)p + 8) ))
			{
				FrameVectorReserve(p, 1);
			}
			FrameVectorOrphanRange(p, *(CPSLSICPFrame***)((nint)p + 4), *(CPSLSICPFrame***)((nint)p + 4));
			// Copies the value into the slot at last; the next statement advances last by one
			// 4-byte slot.
			ConstructFramePointer((FrameAllocator*)((nint)p + 12), *(CPSLSICPFrame***)((nint)p + 4), (CPSLSICPFrame**)(*(int*)(p) + ( offInMap * 4 )));
			*(int*)((nint)p + 4) = *(int*)((nint)p + 4) + 4;
		}
		else
		{
			// The same full-capacity check as above, for a value held outside the vector.
			if (( *(int*)((nint)p + 4) == *(int*)((nint)p + 8) ))
			{
				FrameVectorReserve(p, 1);
			}
			FrameVectorOrphanRange(p, *(CPSLSICPFrame***)((nint)p + 4), *(CPSLSICPFrame***)((nint)p + 4));
			ConstructFramePointerMoved((FrameAllocator*)((nint)p + 12), *(CPSLSICPFrame***)((nint)p + 4), _Val);
			*(int*)((nint)p + 4) = *(int*)((nint)p + 4) + 4;
		}
	}
	
	/// <summary>
	/// A default iterator whose position word is zero.
	/// </summary>
	internal static unsafe FrameVectorIterator* InitFrameVectorIterator(FrameVectorIterator* p)
	{
		InitFrameVectorConstIterator((FrameVectorConstIterator*)p);
		return p;
	}
	
	internal static unsafe CPSLSICPFrame** FrameVectorIteratorValue(FrameVectorIterator* p)
	{
		return FrameVectorConstIteratorValue((FrameVectorConstIterator*)p);
	}
	
	internal static unsafe bool FrameVectorIteratorNotEquals(FrameVectorConstIterator* p, FrameVectorConstIterator* _Right)
	{
		return !FrameVectorIteratorEquals(p, _Right);
	}
	
	internal static unsafe void FrameVectorDestroyRange(FrameVector* p, CPSLSICPFrame** _First, CPSLSICPFrame** _Last)
	{
		DestroyFrameRange(_First, _Last, (FrameAllocator*)((nint)p + 12));
	}
	
	/// <summary>
	/// True when _Ptr lies in the half-open range [first, last). Addresses are compared as unsigned
	/// 32-bit values, so a spare slot past last does not count as inside.
	/// </summary>
	internal static unsafe bool FrameVectorInside(FrameVector* p, CPSLSICPFrame** _Ptr)
	{
		return ( (uint)(_Ptr) < (uint)(*(int*)((nint)p + 4)) ) && ( (uint)(*(int*)(p)) <= (uint)(_Ptr) );
	}
	
	/// <summary>
	/// Ensures room for _Count more elements than the current size. The limit test is written as
	/// MaxSize - _Count &lt; size so that size + _Count cannot wrap. For example, size 5, capacity
	/// 6 and _Count 1 need 6 and do not reallocate.
	/// </summary>
	internal static unsafe void FrameVectorReserve(FrameVector* p, uint _Count)
	{
		uint _Newsize = FrameVectorSize(p);
		if (( FrameVectorMaxSize(p) - _Count < _Newsize ))
		{
			FrameVectorLengthError(p);
		}
		else
		{
			_Newsize = _Newsize + _Count;
			if (( FrameVectorCapacity(p) < _Newsize ))
			{
				FrameVectorReallocate(p, FrameVectorGrowTo(p, _Newsize));
			}
		}
	}
	
	/// <summary>
	/// Releases the elements and the whole storage block, whose length comes from capacity, and
	/// then zeroes all three words. A vector whose first word is already 0 is only zeroed.
	/// </summary>
	internal static unsafe void FrameVectorTidy(FrameVector* p)
	{
		if (( *(int*)(p) != 0 ))
		{
			OrphanContainer((_Container_base0*)p);
			FrameVectorDestroyRange(p, *(CPSLSICPFrame***)(p), *(CPSLSICPFrame***)((nint)p + 4));
			DeallocateFramePointers((FrameAllocator*)((nint)p + 12), *(CPSLSICPFrame***)(p), (uint)(*(int*)((nint)p + 8) - *(int*)(p) >> 2));
		}
		*(int*)(p) = 0;
		*(int*)((nint)p + 4) = 0;
		*(int*)((nint)p + 8) = 0;
	}
	
	/// <summary>
	/// Raises the subscript error used by FrameVectorAt for a position at or past the size.
	/// </summary>
	internal static unsafe void FrameVectorRangeError(FrameVector* p)
	{
		RaiseRangeError((sbyte*)Marshal.StringToHGlobalAnsi("invalid vector<T> subscript"));
	}
	
	/// <summary>
	/// Raises the length error used by FrameVectorReserve when the request would exceed
	/// FrameVectorMaxSize.
	/// </summary>
	internal static unsafe void FrameVectorLengthError(FrameVector* p)
	{
		RaiseLengthError((sbyte*)Marshal.StringToHGlobalAnsi("vector<T> too long"));
	}
	
	internal static unsafe void FrameVectorReallocate(FrameVector* p, uint _Count)
	{
		// Moves the elements into a new block of exactly _Count slots and frees the old block.
		uint _Size = FrameVectorSize(p);
		// The new block is allocated before anything is moved, so the old elements stay readable
		// until they are copied.
		CPSLSICPFrame** _Ptr = AllocateFramePointers((FrameAllocator*)((nint)p + 12), _Count);
		FrameVectorMoveRange(p, *(CPSLSICPFrame***)(p), *(CPSLSICPFrame***)((nint)p + 4), _Ptr);
		// A vector that never allocated has first 0, so only the new block is installed.
		if (( *(int*)(p) != 0 ))
		{
			FrameVectorDestroyRange(p, *(CPSLSICPFrame***)(p), *(CPSLSICPFrame***)((nint)p + 4));
			DeallocateFramePointers((FrameAllocator*)((nint)p + 12), *(CPSLSICPFrame***)(p), FrameVectorCapacity(p));
		}
		*(CPSLSICPFrame***)(p) = _Ptr;
		*(CPSLSICPFrame***)((nint)p + 4) = _Ptr + _Size;
		*(CPSLSICPFrame***)((nint)p + 8) = _Ptr + _Count;
	}
	
	/// <summary>
	/// An empty body, so the push-back calls to it have no effect.
	/// </summary>
	internal static unsafe void FrameVectorOrphanRange(FrameVector* p, CPSLSICPFrame** _First, CPSLSICPFrame** _Last)
	{
	}
	
	/// <summary>
	/// Starts an empty vector: all three pointer words are zero and the allocator sits at offset
	/// 12.
	/// </summary>
	internal static unsafe FrameVectorValue* InitFrameVectorValue(FrameVectorValue* p, FrameAllocator* _Al)
	{
		InitFrameAllocator((FrameAllocator*)((nint)p + 12), _Al);
		*(int*)(p) = 0;
		*(int*)((nint)p + 4) = 0;
		*(int*)((nint)p + 8) = 0;
		return p;
	}
	
	internal static unsafe void DestroyFrameVectorValue(FrameVectorValue* p)
	{
	}
	
	/// <summary>
	/// The allocator carries no state of its own here, so both initialisers just return p.
	/// </summary>
	internal static unsafe FrameAllocator* InitFrameAllocator(FrameAllocator* p)
	{
		return p;
	}
	
	internal static unsafe FrameAllocator* InitFrameAllocator(FrameAllocator* p, FrameAllocator* _Right)
	{
		return p;
	}
	
	/// <summary>
	/// Stores the position and then registers the iterator with its container.
	/// </summary>
	internal static unsafe FrameVectorIterator* InitFrameVectorIterator(FrameVectorIterator* p, CPSLSICPFrame** _Parg, _Container_base0* _Pvector)
	{
		InitFrameVectorConstIterator((FrameVectorConstIterator*)p, _Parg, _Pvector);
		return p;
	}
	
	/// <summary>
	/// Advances the position by one 4-byte slot, through the const-iterator increment.
	/// </summary>
	internal static unsafe FrameVectorIterator* IncrementFrameVectorIterator(FrameVectorIterator* p)
	{
		IncrementFrameVectorConstIterator((FrameVectorConstIterator*)p);
		return p;
	}
	
	internal static unsafe FrameVectorConstIterator* InitFrameVectorConstIterator(FrameVectorConstIterator* p)
	{
		*(int*)(p) = 0;
		return p;
	}
	
	internal static unsafe CPSLSICPFrame** FrameVectorConstIteratorValue(FrameVectorConstIterator* p)
	{
		return *(CPSLSICPFrame***)(p);
	}
	
	/// <summary>
	/// Iterators are equal when their raw position words match. CheckFrameIteratorsCompatible has
	/// an empty body, so the container is not compared.
	/// </summary>
	internal static unsafe bool FrameVectorIteratorEquals(FrameVectorConstIterator* p, FrameVectorConstIterator* _Right)
	{
		CheckFrameIteratorsCompatible(p, _Right);
		return ( *(int*)(p) == *(int*)(_Right) );
	}
	
	/// <summary>
	/// Capacity is the distance from first to end of storage in 4-byte slots.
	/// </summary>
	internal static unsafe uint FrameVectorCapacity(FrameVector* p)
	{
		return (uint)((uint)(*(int*)((nint)p + 8) - *(int*)(p)) >> 2);
	}
	
	internal static unsafe uint FrameVectorMaxSize(FrameVector* p)
	{
		return FrameAllocatorMaxSize((FrameAllocator*)((nint)p + 12));
	}
	
	/// <summary>
	/// The growth policy is current capacity plus half, never less than _Count. For example,
	/// capacity 4 and _Count 5 give 6, and capacity 1 and _Count 2 give 1 + 0, raised to 2. If
	/// adding half would pass the maximum, growth falls back to exactly _Count.
	/// </summary>
	internal static unsafe uint FrameVectorGrowTo(FrameVector* p, uint _Count)
	{
		uint _Grow = FrameVectorCapacity(p);
		if (( FrameVectorMaxSize(p) - ( _Grow / 2 ) < _Grow ))
		{
			_Grow = 0;
		}
		else
		{
			_Grow = _Grow + ( _Grow / 2 );
		}
		if (( _Grow < _Count ))
		{
			_Grow = _Count;
		}
		return _Grow;
	}
	
	/// <summary>
	/// Frees the block with a single delete; the count argument is not read.
	/// </summary>
	internal static unsafe void DeallocateFramePointers(FrameAllocator* p, CPSLSICPFrame** _Ptr, uint _Count)
	{
		delete(_Ptr);
	}
	
	/// <summary>
	/// Stores the slot address as the position and adopts the owning container.
	/// </summary>
	internal static unsafe FrameVectorConstIterator* InitFrameVectorConstIterator(FrameVectorConstIterator* p, CPSLSICPFrame** _Parg, _Container_base0* _Pvector)
	{
		*(CPSLSICPFrame***)(p) = _Parg;
		AdoptIterator((_Iterator_base0*)p, _Pvector);
		return p;
	}
	
	internal static unsafe FrameVectorConstIterator* IncrementFrameVectorConstIterator(FrameVectorConstIterator* p)
	{
		*(int*)(p) = *(int*)(p) + 4;
		return p;
	}
	
	internal static unsafe void CheckFrameIteratorsCompatible(FrameVectorConstIterator* p, FrameVectorConstIterator* _Right)
	{
	}
	
	internal static unsafe CPSLSICPFrame** AllocateFramePointers(FrameAllocator* p, uint _Count)
	{
		return AllocateFrameBlock(_Count, null);
	}
	
	internal static unsafe CPSLSICPFrame** AllocateFrameBlock(uint _Count, CPSLSICPFrame** _Ptr)
	{
		return (CPSLSICPFrame**)@new(_Count * 4);
	}
	
	internal static unsafe uint FrameAllocatorMaxSize(FrameAllocator* p)
	{
		// This limit, 2^30 - 1, keeps _Count * 4 in AllocateFrameBlock within a uint.
		uint _Count = 1073741823;
		return (uint)(( 0 < _Count ) ? _Count : 1);
	}
	
	internal static unsafe CPSLSICPFrame** AddressOfFramePointer(CPSLSICPFrame** _Val)
	{
		return _Val;
	}
	
	/// <summary>
	/// Both construct paths end in StoreFramePointer, which copies the pointer value the source
	/// slot holds.
	/// </summary>
	internal static unsafe void ConstructFramePointer(FrameAllocator* _Alval, CPSLSICPFrame** _Pdest, CPSLSICPFrame** _Src)
	{
		AllocatorConstructFramePointer(_Alval, _Pdest, ForwardFramePointer(_Src));
	}
	
	internal static unsafe void ConstructFramePointerMoved(FrameAllocator* _Alval, CPSLSICPFrame** _Pdest, CPSLSICPFrame** _Src)
	{
		AllocatorConstructFramePointerMoved(_Alval, _Pdest, MoveFramePointer(_Src));
	}
	
	/// <summary>
	/// Picks the scalar overload through the tag returned by FramePointerCategory.
	/// </summary>
	internal static unsafe CPSLSICPFrame** CopyFrames(CPSLSICPFrame** _First, CPSLSICPFrame** _Last, CPSLSICPFrame** _Dest)
	{
		return CopyFrames(_First, _Last, _Dest, FramePointerCategory(_First, _Dest));
	}
	
	/// <summary>
	/// Frame pointers need no per-element destruction, so the tagged overload this calls has an
	/// empty body.
	/// </summary>
	internal static unsafe void DestroyFrameRange(CPSLSICPFrame** _First, CPSLSICPFrame** _Last, FrameAllocator* _Al)
	{
		DestroyFrameRange(_First, _Last, _Al, FramePointerCategory(_First, _Last));
	}
	
	/// <summary>
	/// Moves the elements to _Ptr through UninitializedMoveFrames, which is a plain memmove of the
	/// slots.
	/// </summary>
	internal static unsafe CPSLSICPFrame** FrameVectorMoveRange(FrameVector* p, CPSLSICPFrame** _First, CPSLSICPFrame** _Last, CPSLSICPFrame** _Ptr)
	{
		return UninitializedMoveFrames(_First, _Last, _Ptr, (FrameAllocator*)((nint)p + 12));
	}
	
	internal static unsafe void AllocatorConstructFramePointerMoved(FrameAllocator* p, CPSLSICPFrame** _Ptr, CPSLSICPFrame** _Val)
	{
		StoreFramePointer(_Ptr, _Val);
	}
	
	internal static unsafe void AllocatorConstructFramePointer(FrameAllocator* p, CPSLSICPFrame** _Ptr, CPSLSICPFrame** _Val)
	{
		StoreFramePointer(_Ptr, _Val);
	}
	
	internal static unsafe void StoreFramePointer(CPSLSICPFrame** _Ptr, CPSLSICPFrame** _Val)
	{
		*_Ptr = *_Val;
	}
	
	internal static unsafe CPSLSICPFrame** ForwardFramePointer(CPSLSICPFrame** _Arg)
	{
		return _Arg;
	}
	
	internal static unsafe CPSLSICPFrame** MoveFramePointer(CPSLSICPFrame** _Arg)
	{
		return _Arg;
	}
	
	/// <summary>
	/// Returns a default tag whose only role is to select the scalar overloads.
	/// </summary>
	internal static unsafe _Scalar_ptr_iterator_tag FramePointerCategory(CPSLSICPFrame** _First, CPSLSICPFrame** _Dest)
	{
		_Scalar_ptr_iterator_tag tag = default(_Scalar_ptr_iterator_tag);
		
		return tag;
	}
	
	/// <summary>
	/// Copies the whole range with one memmove, so overlapping ranges are handled. It returns the
	/// slot just after the last copy; for example, 3 elements give _Dest + 12 bytes.
	/// </summary>
	internal static unsafe CPSLSICPFrame** CopyFrames(CPSLSICPFrame** _First, CPSLSICPFrame** _Last, CPSLSICPFrame** _Dest,
										 _Scalar_ptr_iterator_tag _Tag)
	{
		int _Count = (int)((nint)_Last - (nint)_First >> 2);
		memmove(_Dest, _First, (uint)(_Count * 4));
		return (CPSLSICPFrame**)((nint)_Dest + ( _Count * 4 )) ;
	}
	
	internal static unsafe void DestroyFrameRange(CPSLSICPFrame** _First, CPSLSICPFrame** _Last, FrameAllocator* _Al,
										 _Scalar_ptr_iterator_tag _Tag)
	{
	}
	
	internal static unsafe CPSLSICPFrame** UninitializedMoveFrames(CPSLSICPFrame** _First, CPSLSICPFrame** _Last, CPSLSICPFrame** _Dest, FrameAllocator* _Al)
	{
		return UninitializedMoveFramesScalar(_First, _Last, _Dest, _Al, FrameValueTypeTag(_First), FramePointerCategory(_First, _Dest));
	}
	
	/// <summary>
	/// Returns a null pointer, used only as an overload selector.
	/// </summary>
	internal static unsafe CPSLSICPFrame** FrameValueTypeTag(CPSLSICPFrame** _Ptr)
	{
		return (CPSLSICPFrame**)(0);
	}
	
	/// <summary>
	/// The same byte arithmetic as CopyFrames: memmove returns _Dest, and the result is 4 bytes per
	/// element past it.
	/// </summary>
	internal static unsafe CPSLSICPFrame** UninitializedMoveFramesScalar(CPSLSICPFrame** _First, CPSLSICPFrame** _Last, CPSLSICPFrame** _Dest,
										 FrameAllocator* _Al, CPSLSICPFrame** _ValType, _Scalar_ptr_iterator_tag _Tag)
	{
		uint _Count = (uint)((nint)_Last - (nint)_First >> 2);
		return (CPSLSICPFrame**)((CPSLSICPFrame**)( (sbyte*)( memmove(_Dest, _First, _Count * 4) ) + ( _Count * 4 )) ) ;
	}
	
	/// <summary>
	/// These one-line wrappers pass their arguments unchanged to the SYSTEM_ or CSSYSTEM_ call and
	/// return its status code.
	/// </summary>
	internal static ushort ResetDevice(uint w32DeviceId)
	{
		return SYSTEM_DeviceReset(w32DeviceId);
	}
	
	internal static ushort PostAppEvent(uint w32DeviceId, uint w32ClassId, ushort w16Event, ushort w16Param, uint w32Param)
	{
		return SYSTEM_PostEvent(w32DeviceId, w32ClassId, w16Event, w16Param, w32Param);
	}
	
	internal static unsafe ushort GetForegroundAppId(uint w32DeviceId, uint* rw32FGAppId)
	{
		return SYSTEM_GetForegroundAppId(w32DeviceId, rw32FGAppId);
	}
	
	internal static unsafe ushort StartApp(uint w32DeviceId, uint w32AppId, ushort w16Flags, sbyte* cpArgs)
	{
		return SYSTEM_StartApp(w32DeviceId, w32AppId, w16Flags, cpArgs);
	}
	
	internal static unsafe ushort StopApp(uint w32DeviceId, uint w32AppId, uint* rw32StoppedAppId)
	{
		return SYSTEM_StopApp(w32DeviceId, w32AppId, rw32StoppedAppId);
	}
	
	internal static unsafe ushort SuspendApp(uint w32DeviceId, uint* rw32SuspendedAppId)
	{
		return SYSTEM_SuspendApp(w32DeviceId, rw32SuspendedAppId);
	}
	
	internal static ushort ResumeApp(uint w32DeviceId)
	{
		return SYSTEM_ResumeApp(w32DeviceId);
	}
	
	internal static unsafe ushort GetAppRunningInfo(uint w32DeviceId, uint w32Clsid, uint w32AppItem, uint* rwAppInfo)
	{
		return SYSTEM_GetAppRunningInfo(w32DeviceId, w32Clsid, w32AppItem, rwAppInfo);
	}
	

	internal static ushort ExitProgram(uint w32DeviceId, uint w32ProgramHandle, uint w32ExitCode)
	{
		return CSSYSTEM_ExitProgram(w32DeviceId, w32ProgramHandle, w32ExitCode);
	}
	
	/// <summary>
	/// Every CShellBTILManager wrapper here treats device id 0 as no device and returns 0 without
	/// calling anything. Otherwise it returns the status of the forwarded call. The 32-bit dwFlags
	/// is cut to its low 16 bits.
	/// </summary>
	internal static unsafe int ShellStartApp(CShellBTILManager* p, uint clsID, sbyte* cpszArgs, uint dwFlags)
	{
		int dwResult = 0;
		if (( p -> m_u32DevId != 0 ))
		{
			dwResult = StartApp(p -> m_u32DevId, clsID, (ushort)(dwFlags), cpszArgs);
		}
		return dwResult;
	}
	
	/// <summary>
	/// Returns Conn_NotSupported for any input and leaves *bStatus unwritten.
	/// </summary>
	internal static unsafe int bfo(CShellBTILManager* p, uint clsID, bool* bStatus)
	{
		return (int)ConnectAL.ErrorCode.Conn_NotSupported;
	}
	
	internal static unsafe int ShellResumeApp(CShellBTILManager* p)
	{
		int dwResult = 0;
		if (( p -> m_u32DevId != 0 ))
		{
			dwResult = ResumeApp(p -> m_u32DevId);
		}
		return dwResult;
	}
	
	/// <summary>
	/// The exit code passed on is always 0.
	/// </summary>
	internal static unsafe int ShellExitProgram(CShellBTILManager* p, uint dwCSProgramHandle)
	{
		int dwResult = 0;
		uint dwExitCode = 0;
		if (( p -> m_u32DevId != 0 ))
		{
			dwResult = ExitProgram(p -> m_u32DevId, dwCSProgramHandle, dwExitCode);
		}
		return dwResult;
	}
	
	/// <summary>
	/// Returns Conn_NotSupported for any input and leaves *bStatus unwritten.
	/// </summary>
	internal static unsafe int bft(CShellBTILManager* p, uint dwCSProgramHandle, bool* bStatus)
	{
		return (int)ConnectAL.ErrorCode.Conn_NotSupported;
	}
	
	/// <summary>
	/// Fills the 28-byte ConnectAL_RunningAppInfo as seven 4-byte words. Item n goes to offset
	/// 4*(n-1), so item 1 goes to +0 and item 7 to +24. At the first failing item, the whole
	/// structure is zeroed and that status is returned. With no device, nothing is written and 0 is
	/// returned.
	/// </summary>
	internal static unsafe int ShellGetRunningAppInfo(CShellBTILManager* p, uint clsID, ConnectAL_RunningAppInfo* runningAppInfo)
	{
		int dwResult = 0;
		if (( p -> m_u32DevId != 0 ))
		{
			dwResult = GetAppRunningInfo(p -> m_u32DevId, clsID, 1, (uint*)(runningAppInfo));
			if (( dwResult != 0 ))
			{
				// Zeroing the whole structure means a caller never sees words from the items that
				// succeeded before the failure.
				memset(runningAppInfo, 0, 28);
				return dwResult;
			}
			dwResult = GetAppRunningInfo(p -> m_u32DevId, clsID, 2, (uint*)((nint)runningAppInfo + 4));
			if (( dwResult != 0 ))
			{
				memset(runningAppInfo, 0, 28);
				return dwResult;
			}
			dwResult = GetAppRunningInfo(p -> m_u32DevId, clsID, 3, (uint*)((nint)runningAppInfo + 8));
			if (( dwResult != 0 ))
			{
				memset(runningAppInfo, 0, 28);
				return dwResult;
			}
			dwResult = GetAppRunningInfo(p -> m_u32DevId, clsID, 4, (uint*)((nint)runningAppInfo + 12));
			if (( dwResult != 0 ))
			{
				memset(runningAppInfo, 0, 28);
				return dwResult;
			}
			dwResult = GetAppRunningInfo(p -> m_u32DevId, clsID, 5, (uint*)((nint)runningAppInfo + 16));
			if (( dwResult != 0 ))
			{
				memset(runningAppInfo, 0, 28);
				return dwResult;
			}
			dwResult = GetAppRunningInfo(p -> m_u32DevId, clsID, 6, (uint*)((nint)runningAppInfo + 20));
			if (( dwResult != 0 ))
			{
				memset(runningAppInfo, 0, 28);
				return dwResult;
			}
			dwResult = GetAppRunningInfo(p -> m_u32DevId, clsID, 7, (uint*)((nint)runningAppInfo + 24));
			if (( dwResult != 0 ))
			{
				memset(runningAppInfo, 0, 28);
				return dwResult;
			}
		}
		return 0;
	}
	
	internal static unsafe int ShellPostEvent(CShellBTILManager* p, uint clsID, ushort w16Event, ushort w16Param, uint w32Param)
	{
		int dwResult = 0;
		if (( p -> m_u32DevId != 0 ))
		{
			dwResult = PostAppEvent(p -> m_u32DevId, clsID, w16Event, w16Param, w32Param);
		}
		return dwResult;
	}
	
	internal static unsafe int ShellResetDevice(CShellBTILManager* p)
	{
		int dwResult = 0;
		if (( p -> m_u32DevId != 0 ))
		{
			dwResult = ResetDevice(p -> m_u32DevId);
		}
		return dwResult;
	}
	
	/// <summary>
	/// Each CShellGWManager method here returns the same constant 211877922 and touches none of its
	/// arguments.
	/// </summary>
	internal static unsafe int bge(CShellGWManager* p, uint* clsID)
	{
		return 211877922;
	}
	
	internal static unsafe int bgf(CShellGWManager* p)
	{
		return 211877922;
	}
	
	internal static unsafe int bgj(CShellGWManager* p, uint* clsID)
	{
		return 211877922;
	}
	
	internal static unsafe int GatewayShellGetRunningAppInfo(CShellGWManager* p, uint clsID, ConnectAL_RunningAppInfo* runningAppInfo)
	{
		return 211877922;
	}
	
	internal static unsafe int GatewayShellPostEvent(CShellGWManager* p, uint clsID, ushort w16Event, ushort w16Param, uint w32Param)
	{
		return 211877922;
	}
	

	/// <summary>
	/// Maps the version check to a flag: 1 when BTILVersionCheck(0, 0, 0) returns 0, otherwise 0.
	/// </summary>
	internal static int CheckBTILVersion()
	{
		return ( BTILVersionCheck(0, 0, 0) == 0 ) ? 1 : 0;
	}
	
	/// <summary>
	/// The interface's first word holds the transaction-layer handle; it starts at zero.
	/// </summary>
	internal static unsafe TXNLAYER_Interface* InitTxnLayerInterface(TXNLAYER_Interface* p)
	{
		*(int*)(p) = 0;
		return p;
	}
	
	/// <summary>
	/// Hands the stored handle to TXNLAYER_Terminate and then zeroes it, so later calls through
	/// this interface pass 0 rather than the old handle.
	/// </summary>
	internal static unsafe void TerminateTxnLayer(TXNLAYER_Interface* p)
	{
		TXNLAYER_Terminate((void*)*(int*)(p));
		*(int*)(p) = 0;
	}
	
	internal static unsafe void DestroyTxnLayerInterface(TXNLAYER_Interface* p)
	{
		TerminateTxnLayer(p);
	}
	
	/// <summary>
	/// Forwards the stored handle and the close-stream arguments unchanged.
	/// </summary>
	internal static unsafe ushort TxnLayerCloseStream(TXNLAYER_Interface* p, uint w32DestDeviceId, uint w32DestExtnId,
												ushort w16TxnId, byte* pPayloadPDU, ushort w16PDULength)
	{
		return TXNLAYER_CloseStream((void*)*(int*)(p), w32DestDeviceId, w32DestExtnId, w16TxnId, pPayloadPDU, w16PDULength);
	}
	
	internal static unsafe SYSTEMExtension* InitSystemExtension(SYSTEMExtension* p)
	{
		return p;
	}
	
	internal static ushort SendAppEvent(uint w32DeviceId, uint w32ClassId, ushort w16Event, ushort w16Param, uint w32Param)
	{
		return SYSTEM_SendEvent(w32DeviceId, w32ClassId, w16Event, w16Param, w32Param);
	}
	
	internal static ushort InitializeSystem()
	{
		return SYSTEM_Initialize();
	}
	
	internal static void TerminateSystem()
	{
		SYSTEM_Terminate();
	}
	
	internal static unsafe FILEExtension* InitFileExtension(FILEExtension* p)
	{
		return p;
	}
	
	/// <summary>
	/// Increments m_iInterlockedRef and returns the new count.
	/// </summary>
	internal static unsafe uint ConnectorAddRef(CSICPConnector* p)
	{
		uint uiRef = (uint)(p -> m_iInterlockedRef + 1);
		p -> m_iInterlockedRef = (int)(uiRef);
		return uiRef;
	}
	
	/// <summary>
	/// Decrements the count. While it stays positive, the new count is returned. When it reaches
	/// zero, the connector is destroyed and its memory freed through DeleteConnector(p, 1), and 0
	/// is returned. The count is compared as a uint, so a value below zero reads as large and is
	/// returned without deleting.
	/// </summary>
	internal static unsafe uint ConnectorRelease(CSICPConnector* p)
	{
		p -> m_iInterlockedRef = p -> m_iInterlockedRef - 1;
		if (( (uint)(p -> m_iInterlockedRef) > 0 ))
		{
			return (uint)(p -> m_iInterlockedRef);
		}
		if (( p != null ))
		{
			DeleteConnector(p, 1);
		}
		return 0;
	}
	

	/// <summary>
	/// Always runs the destructor logic; bit 0 of flags decides whether the memory is freed too.
	/// Returns p either way.
	/// </summary>
	internal static unsafe void* DeleteConnector(CSICPConnector* p, uint flags)
	{
		DestroyConnector(p);
		if (( ( flags & 1 ) != 0 ))
		{
			delete(p);
		}
		return p;
	}
	
	/// <summary>
	/// The callback teardown runs first because ConnectorTerminateCallback uses m_pInterface, which
	/// DeleteTxnLayerInterface frees next. The capture mutex handle is closed last.
	/// </summary>
	internal static unsafe void DestroyConnector(CSICPConnector* p)
	{
		if (( p -> m_bCallbackInitialized != 0 ))
		{
			ConnectorTerminateCallback(p);
		}
		if (( p -> m_pInterface != null ))
		{
			DeleteTxnLayerInterface(p -> m_pInterface, 1);
		}
		CloseHandle(p -> m_hScreenCaptureRequestMutex);
	}
	
	/// <summary>
	/// Checks the version and brings up BTIL, the system layer and the file system in that order.
	/// Returns 1 when all succeed. At the first failure it returns 0 and skips the rest; steps
	/// already completed stay initialised.
	/// </summary>
	internal static unsafe int ConnectorStartUp(CSICPConnector* p)
	{
		if (( CheckBTILVersion() == 0 ))
		{
			return 0;
		}
		if (( BTIL_Initialize() != 0 ))
		{
			return 0;
		}
		if (( InitializeSystem() != 0 ))
		{
			return 0;
		}
		if (( InitializeFileSystem() != 0 ))
		{
			return 0;
		}
		return 1;
	}
	
	internal static unsafe void ConnectorShutDown(CSICPConnector* p)
	{
		// Shutdown runs in the reverse order of the start-up in ConnectorStartUp.
		TerminateFileSystem();
		TerminateSystem();
		BTIL_Terminate();
	}
	

	/// <summary>
	/// A tree map's storage is the tree itself, so destruction goes straight to DestroyTree.
	/// </summary>
	internal static unsafe void DestroyTreeMap(TreeMap* p)
	{
		DestroyTree((Tree*)(p));
	}
	
	/// <summary>
	/// Always terminates the transaction layer; bit 0 of flags decides whether the interface memory
	/// is freed. Returns p.
	/// </summary>
	internal static unsafe void* DeleteTxnLayerInterface(TXNLAYER_Interface* p, uint flags)
	{
		DestroyTxnLayerInterface(p);
		if (( ( flags & 1 ) != 0 ))
		{
			delete(p);
		}
		return p;
	}
	

	/// <summary>
	/// Returns GENERIC_FAILURE when no callback is set up, so a second call does nothing. Otherwise
	/// it ends the transaction layer, clears the flag, frees the kept screen buffer and nulls it,
	/// so the next realloc in ConnectorKeepScreenData starts from an empty buffer.
	/// </summary>
	internal static unsafe int ConnectorTerminateCallback(CSICPConnector* p)
	{
		if (( p -> m_bCallbackInitialized == 0 ))
		{
			return (int)ConnectAL.ErrorCode.GENERIC_FAILURE;
		}
		TerminateTxnLayer(p -> m_pInterface);
		p -> m_bCallbackInitialized = 0;
		free(p -> m_pRequestBuf);
		p -> m_pRequestBuf = null;
		return 0;
	}
	
	/// <summary>
	/// Runs only when m_bCallbackInitialized is exactly 1, while ConnectorRequestUpdate accepts any
	/// nonzero value. Returns 0 when StartApp reports 0 and 1 when StartApp reports any other
	/// status.
	/// </summary>
	internal static unsafe int ConnectorStartCapture(CSICPConnector* p)
	{
		if (( p -> m_bCallbackInitialized == 1 ))
		{
			if (( StartApp(p -> m_w32SrcDeviceId, 17047461, 0, null) != 0 ))
			{
				return 1;
			}
			return 0;
		}
		return (int)ConnectAL.ErrorCode.GENERIC_FAILURE;
	}
	
	/// <summary>
	/// Sends event 28673 with zero parameters and has no initialisation check. Returns 1 when the
	/// send reports 0, otherwise 0.
	/// </summary>
	internal static unsafe int ConnectorStopCapture(CSICPConnector* p)
	{
		if (( SendAppEvent(p -> m_w32SrcDeviceId, 17047461, 28673, 0, 0) != 0 ))
		{
			return 0;
		}
		return 1;
	}
	
	/// <summary>
	/// The reference count starts at 1. CreateEventW with bManualReset 0 and bInitialState 0 makes
	/// an auto-reset event that starts unsignalled, so one SetEvent releases one wait.
	/// </summary>
	internal static unsafe CBData* InitCBData(CBData* p, byte* pbCallbackResult, uint* puResponseResult)
	{
		p -> pbCallbackResult = pbCallbackResult;
		p -> puResponseResult = puResponseResult;
		p -> hEvent = null;
		p -> dwRef = 1;
		p -> hEvent = CreateEventW(null, 0, 0, null);
		return p;
	}
	
	internal static unsafe void DestroyCBData(CBData* p)
	{
		CloseHandle(p -> hEvent);
	}
	
	/// <summary>
	/// WaitForSingleObject returns 0 only when the event was signalled. A timeout or failed wait
	/// gives GENERIC_FAILURE.
	/// </summary>
	internal static unsafe int CBDataWait(CBData* p, uint w32TimeoutMilliSec)
	{
		if (( WaitForSingleObject(p -> hEvent, w32TimeoutMilliSec) == 0 ))
		{
			return 0;
		}
		return (int)ConnectAL.ErrorCode.GENERIC_FAILURE;
	}
	
	internal static unsafe uint CBDataAddRef(CBData* p)
	{
		uint dwRef = (uint)(p -> dwRef + 1);
		p -> dwRef = (int)(dwRef);
		return dwRef;
	}
	
	/// <summary>
	/// At zero, DeleteCBData closes the event and frees the object, so p must not be used after a
	/// call that returns 0.
	/// </summary>
	internal static unsafe uint CBDataRelease(CBData* p)
	{
		int dwRef = p -> dwRef - 1;
		p -> dwRef = dwRef;
		
		if (( dwRef == 0 ))
		{
			if (( p != null ))
			{
				DeleteCBData(p, 1);
			}
		}
		return (uint)(dwRef);
	}
	
	internal static unsafe void* DeleteCBData(CBData* p, uint flags)
	{
		DestroyCBData(p);
		if (( ( flags & 1 ) != 0 ))
		{
			delete(p);
		}
		return p;
	}
	
	internal static unsafe void DeliverCallbackResult(CBData* p, byte w8Status, byte* pPayload, ushort w16Length)
	{
		// The status always arrives; a payload of 4 bytes or more carries the result in network
		// order. Setting the event wakes the waiter in CBDataWait.
		*p -> pbCallbackResult = w8Status;
		if (( w16Length >= 4 ))
		{
			*p -> puResponseResult = ntohl(*(uint*)(pPayload));
		}
		SetEvent(p -> hEvent);
	}
	
	/// <summary>
	/// pUserData must be the CBData that belongs to this request. After the result is delivered,
	/// one reference is dropped. If that reaches zero, the CBData and its event are gone, so a
	/// waiter that reads them after the callback must hold its own reference.
	/// </summary>
	internal static unsafe void ReqRespCB(uint w32SrcDeviceId, uint w32SrcExtnId, byte w8Status,
										ushort w16TxnId, byte* cpPayloadPDU, ushort w16PDULength, void* pUserData)
	{
		CBData* pCBData;
		
		pCBData = (CBData*)(pUserData);
		DeliverCallbackResult(pCBData, w8Status, cpPayloadPDU, w16PDULength);
		CBDataRelease(pCBData);
	}
	
	/// <summary>
	/// Sends event 28672 with w16Param 1 for a full update and 0 otherwise. Returns 0 on success
	/// and GENERIC_FAILURE when no callback is set up or the send reports a nonzero status.
	/// </summary>
	internal static unsafe int ConnectorRequestUpdate(CSICPConnector* p, bool bFullUpdate)
	{
		ushort w16Flags;
		
		w16Flags = (ushort)(bFullUpdate ? 1 : 0);
		if (( p -> m_bCallbackInitialized != 0 ))
		{
			if (( SendAppEvent(p -> m_w32SrcDeviceId, 17047461, 28672, w16Flags, 0) != 0 ))
			{
				return (int)ConnectAL.ErrorCode.GENERIC_FAILURE;
			}
			return 0;
		}
		return (int)ConnectAL.ErrorCode.GENERIC_FAILURE;
	}
	
	internal static unsafe void LockCaptureRequest(CSICPConnector* p)
	{
		// The wait has no timeout, so this blocks until the capture mutex is free. Each call must
		// be paired with UnlockCaptureRequest.
		WaitForSingleObject(p -> m_hScreenCaptureRequestMutex, 4294967295);
	}
	
	/// <summary>
	/// Releases the mutex taken by LockCaptureRequest.
	/// </summary>
	internal static unsafe void UnlockCaptureRequest(CSICPConnector* p)
	{
		ReleaseMutex(p -> m_hScreenCaptureRequestMutex);
	}
	
	/// <summary>
	/// An empty handler that ignores all of its arguments.
	/// </summary>
	internal static unsafe void bid(uint w32SrcDeviceId, uint w32SrcExtnId, byte w8Status, ushort w16TxnId,
														ushort w16Seq, byte* pPDU, ushort w16PDULength, void* pUserData)
	{
	}
	
	/// <summary>
	/// pUserData must be the CSICPConnector that receives the screen data.
	/// </summary>
	internal static unsafe void ScreenDataCB(uint w32SrcDeviceId, uint w32SrcExtnId, byte w8Status, ushort w16TxnId, ushort w16Seq,
														byte* pPDU, ushort w16PDULength, void* pUserData)
	{
		CSICPConnector* p;
		
		p = (CSICPConnector*)(pUserData);
		ConnectorKeepScreenData(p, w32SrcDeviceId, w8Status, pPDU, w16PDULength);
	}
	
	internal static unsafe void ConnectorKeepScreenData(CSICPConnector* p, uint w32SrcDeviceId, byte w8Status, byte* pPDU, ushort w16PDULength)
	{
		// Only a successful PDU from the connector's own device replaces the kept screen data.
		if (( w8Status != 0 || w32SrcDeviceId != p -> m_w32SrcDeviceId ))
		{
			return;
		}
		// The mutex is held across the resize and the copy, so another holder of it never sees a
		// half-replaced buffer.
		LockCaptureRequest(p);
		// The buffer is resized to exactly the PDU length, and the copy below replaces its whole
		// contents.
		p -> m_pRequestBuf = realloc(p -> m_pRequestBuf, w16PDULength);
		memcpy(p -> m_pRequestBuf, pPDU, w16PDULength);
		UnlockCaptureRequest(p);
	}
	
	/// <summary>
	/// Stores the screen id and always returns 0.
	/// </summary>
	internal static unsafe int ConnectorSetScreenID(CSICPConnector* p, uint screenID)
	{
		p -> m_screenID = screenID;
		return 0;
	}
	

	/// <summary>
	/// Frees every element node first and then the head node; after that the tree must not be used.
	/// </summary>
	internal static unsafe void DestroyTree(Tree* p)
	{
		TreeEraseAll(p);
		FreeTreeHeadNode((TreeValue*)(p));
	}
	
	/// <summary>
	/// Begin starts at the leftmost node, which the head's left link holds; end is the head node
	/// itself.
	/// </summary>
	internal static unsafe TreeIterator* TreeBegin(Tree* p, TreeIterator* result)
	{
		InitTreeIterator(result, *TreeLeftmost(p), (TreeValue*)(p));
		return result;
	}
	
	internal static unsafe TreeIterator* TreeEnd(Tree* p, TreeIterator* result)
	{
		InitTreeIterator(result, *(TreeNode**)((nint)p + 4), (TreeValue*)(p));
		return result;
	}
	
	internal static unsafe TreeIterator* InitTreeIterator(TreeIterator* p)
	{
		InitTreeConstIterator((TreeConstIterator*)p);
		return p;
	}
	
	/// <summary>
	/// After the nodes are erased, root, leftmost and rightmost all point back at the head node
	/// (offset 4) and the size word at offset 8 is zeroed: the empty-tree state.
	/// </summary>
	internal static unsafe void TreeEraseAll(Tree* p)
	{
		TreeErase(p, *(TreeNode**)(TreeRoot(p)));
		*(int*)TreeRoot(p) = *(int*)((nint)p + 4);
		*(int*)TreeLeftmost(p) = *(int*)((nint)p + 4);
		*(int*)TreeRightmost(p) = *(int*)((nint)p + 4);
		*(int*)((nint)p + 8) = 0;
	}
	
	internal static unsafe TreeNode** TreeLeftmost(Tree* p)
	{
		return TreeNodeLeft(*(TreeNode**)((nint)p + 4));
	}
	
	internal static unsafe void FreeTreeHeadNode(TreeValue* p)
	{
		DeallocateTreeNode((TreeNodeAllocator*)((nint)p + 12), *(TreeNode**)((nint)p + 4), 1);
	}
	
	internal static unsafe TreeValueAllocator* InitTreeValueAllocator(TreeValueAllocator* p)
	{
		return p;
	}
	
	internal static unsafe TreeIterator* InitTreeIterator(TreeIterator* p, TreeNode* _Pnode, TreeValue* _Plist)
	{
		InitTreeConstIterator((TreeConstIterator*)p, _Pnode, _Plist);
		return p;
	}
	
	internal static unsafe TreeConstIterator* InitTreeConstIterator(TreeConstIterator* p)
	{
		InitTreeIteratorBase((TreeIteratorBase*)p);
		return p;
	}
	
	internal static unsafe TreeConstIterator* InitTreeConstIterator(TreeConstIterator* p, TreeNode* _Pnode, TreeValue* _Plist)
	{
		*(TreeNode**)(p) = _Pnode;
		AdoptIterator((_Iterator_base0*)p, _Plist);
		return p;
	}
	
	/// <summary>
	/// Iterators are equal when they hold the same node pointer.
	/// </summary>
	internal static unsafe bool TreeIteratorEquals(TreeConstIterator* p, TreeConstIterator* _Right)
	{
		return ( *(int*)(p) == *(int*)(_Right) );
	}
	
	internal static unsafe bool TreeIteratorNotEquals(TreeConstIterator* p, TreeConstIterator* _Right)
	{
		return !TreeIteratorEquals(p, _Right);
	}
	
	internal static unsafe void TreeErase(Tree* p, TreeNode* _Rootnode)
	{
		TreeNode* _Pnode;
		
		_Pnode = _Rootnode;
		// Each step frees the right subtree recursively and then walks to the left child
		// iteratively, which keeps the recursion depth to the tree's right height.
		for ( ; ; _Rootnode = _Pnode)
		{
			// A nonzero nil byte marks the head node, which ends each branch, so erasure stops
			// there without freeing it.
			if (( *TreeNodeIsNil(_Pnode) == 0 ))
			{
				TreeErase(p, *(TreeNode**)(TreeNodeRight(_Pnode)));
				// The left child is read before the node is freed, because its links are gone
				// after DeallocateTreeNode.
				_Pnode = *(TreeNode**)(TreeNodeLeft(_Pnode));
				// The value destroy has an empty body, so only the node memory is released here.
				DestroyTreeValue((TreeValueAllocator*)((nint)p + 13), AddressOfTreeValue(TreeNodeValue(_Rootnode)));
				DeallocateTreeNode((TreeNodeAllocator*)((nint)p + 12), _Rootnode, 1);
				continue;
			}
			break;
		}
	}
	
	/// <summary>
	/// The head node's word at +4 holds the root, and its word at +8 holds the rightmost node.
	/// </summary>
	internal static unsafe TreeNode** TreeRoot(Tree* p)
	{
		return (TreeNode**)(*(int*)((nint)p + 4) + 4);
	}
	
	internal static unsafe TreeNode** TreeRightmost(Tree* p)
	{
		return (TreeNode**)(*(int*)((nint)p + 4) + 8);
	}
	
	internal static unsafe TreeNode** TreeNodeLeft(TreeNode* _Pnode)
	{
		return (TreeNode**)(_Pnode);
	}
	
	internal static unsafe TreeNode** TreeNodeRight(TreeNode* _Pnode)
	{
		return (TreeNode**)((nint)_Pnode + 8);
	}
	
	/// <summary>
	/// The nil flag is the byte at +21 of a node; the left link is at +0, the right link at +8 and
	/// the stored value at +12.
	/// </summary>
	internal static unsafe sbyte* TreeNodeIsNil(TreeNode* _Pnode)
	{
		return (sbyte*)((nint)_Pnode + 21);
	}
	
	internal static unsafe void* TreeNodeValue(TreeNode* _Pnode)
	{
		return (void*)((nint)_Pnode + 12);
	}
	
	internal static unsafe void* AddressOfTreeValue(void* _Val)
	{
		return _Val;
	}
	
	internal static unsafe void DestroyTreeValue(TreeValueAllocator* p, void* _Ptr)
	{
	}
	
	/// <summary>
	/// Frees one node with delete; the count argument is not read.
	/// </summary>
	internal static unsafe void DeallocateTreeNode(TreeNodeAllocator* p, TreeNode* _Ptr, uint _Count)
	{
		delete(_Ptr);
	}
	
	/// <summary>
	/// Sets the iterator's node word to zero.
	/// </summary>
	internal static unsafe void InitTreeIteratorBase(TreeIteratorBase* p)
	{
		*(int*)(p) = 0;
	}
}
