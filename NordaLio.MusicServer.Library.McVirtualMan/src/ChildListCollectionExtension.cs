/*
 * Presents several CollectionChildList objects as one ChildListCollection by joining their
 * per-entry arrays end to end, in array order. Every property walks ChildLists from the start and
 * stops at the first null slot, so any entries after it are ignored. Each array getter sizes its
 * result with Count and copies each list's array in at a running offset. Because of that, each
 * list's arrays must be exactly as long as that list's Count.
 */
using System;

using NordaLio.MusicServer.Library.McDatabase;

namespace NordaLio.MusicServer.Library.McVirtualMan
{
	public class ChildListCollectionExtension : ChildListCollection
	{
		CollectionChildList[]	ChildLists;

		/// <summary>
		/// The lists array must have at least one element, because lists[0] goes to the base
		/// constructor before anything else; realCount is passed through unchanged.
		/// </summary>
		internal ChildListCollectionExtension(int realCount,CollectionChildList[] lists) : base(realCount,lists[0] )
		{
			ChildLists = lists;
		}

		/// <summary>
		/// Sums the Count of each list up to the first null slot; for lists of 3 and 5 entries
		/// followed by null, Count is 8.
		/// </summary>
		public override int Count
		{
			get
			{
				int					viCount = 0;

				for ( int i = 0; ChildLists.Length != i; i ++ )
				{
					if ( ChildLists[i] == null )
					{
						break;
					}
					viCount += ChildLists[i].Count;
				}
				return ( viCount );
			}
		}

        public override Int32[] ObjectID
        {
            get
            {
                int[]				viObjectID = new int[Count];
                int					viPosition = 0;

				for ( int i = 0; ChildLists.Length != i; i ++ )
				{
					if ( ChildLists[i] == null )
					{
						break;
					}
					// The second list starts where the first ended, so for lists of 3 and 5 IDs
					// the copies land at offsets 0 and 3.
					ChildLists[i].ContainerID.CopyTo( viObjectID, viPosition );
					viPosition += ChildLists[i].ContainerID.Length;
				}
				return ( viObjectID );
            }
        }

		public override ObjectClass[] ClassID
        {
            get
            {
                int[] viClassID = new int[Count];
                int	viPosition = 0;

				for ( int i = 0; ChildLists.Length != i; i ++ )
				{
					if ( ChildLists[i] == null )
					{
						break;
					}
					ChildLists[i].ObjectClassID.CopyTo( viClassID, viPosition );
					viPosition += ChildLists[i].ObjectClassID.Length;
				}
				// Class IDs are gathered as int first and then cast one by one to ObjectClass.
				ObjectClass[] wvClassID = new ObjectClass[ viClassID.Length ];
				for ( int i = 0; i < viClassID.Length; i ++ )
				{
					wvClassID[i] = (ObjectClass)viClassID[ i ];
				}
				return ( wvClassID );
            }
        }

        public override String[] Title1
        {
            get
            {
                string[] viTitle1 = new string[Count];
                int			viPosition = 0;

				for ( int i = 0; ChildLists.Length != i; i ++ )
				{
					if ( ChildLists[i] == null )
					{
						break;
					}
					ChildLists[i].Title1.CopyTo( viTitle1, viPosition );
					viPosition += ChildLists[i].Title1.Length;
				}
                return ( viTitle1 );
            }
        }

		public override int[] ChildCount
		{
			get
			{
				int[] viTotalID = new int[ Count ];
				int viPosition = 0;

				for ( int i = 0; ChildLists.Length != i; i ++ )
				{
					if ( ChildLists[i] == null )
					{
						break;
					}
					ChildLists[i].ChildCount.CopyTo( viTotalID, viPosition );
					viPosition += ChildLists[i].ChildCount.Length;
				}
				return viTotalID;
			}
		}

		public override int[] Duration
        {
            get
            {
				// TotalDuration values are long, so they are collected in a long buffer. Each is
				// then divided by 1000 with truncation before the narrowing cast, so 215900
				// becomes 215.
				long[]				wvDurations   	 = new long[ Count ];
				int[]				viDurations      = new int[ Count ];
				int					viPosition = 0;

				for ( int i = 0; ChildLists.Length != i; i ++ )
				{
					if ( ChildLists[i] == null )
					{
						break;
					}
					ChildLists[i].TotalDuration.CopyTo( wvDurations, viPosition );
					viPosition += ChildLists[i].TotalDuration.Length;
				}
				for ( int i = 0; i < wvDurations.Length; i ++ )
				{
					viDurations[ i ] = (int)(wvDurations[ i ] / 1000);
				}
                return ( viDurations );
            }
        }

		public override Int64[] FileSize
		{
			get
			{
                Int64[] viTotalID = new Int64[ Count ];
				int viPosition = 0;

				for ( int i = 0; ChildLists.Length != i; i ++ )
				{
					if ( ChildLists[i] == null )
					{
						break;
					}
					ChildLists[i].TotalFileSize.CopyTo( viTotalID, viPosition );
					viPosition += ChildLists[i].TotalFileSize.Length;
				}
				return viTotalID;
			}
		}
	}
}
