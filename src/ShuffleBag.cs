/*
 * Hands out added items in shuffled order: Next swaps a randomly chosen undrawn element into the
 * cursor slot and moves the cursor down, so drawn items gather above it until the bag refills.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class ShuffleBag<T>
{
	private NMSeededRandom _random;
	private List<T> _Data;
	private int _Cursor = -1;


	public ShuffleBag()
	{
		Initialize( new NMSeededRandom( NMRandom.Int( int.MaxValue ) ) );
	}


	public ShuffleBag( NMSeededRandom random )
	{
		Initialize( random );
	}


	private void Initialize( NMSeededRandom random )
	{
		_random = random;
		_Data = new List<T>();
	}
	

	public void Add( T e, int quantity = 1 )
	{
		if( quantity > 0 )
		{
			for( int i = 0; i < quantity; i++ )
				_Data.Add( e );

			// Adding puts every item, drawn ones included, back in play.
			_Cursor = _Data.Count - 1;
		}
		else
		{
			throw new ArgumentException( "quantity < 1" );
		}
	}
	
	
	public void Clear()
	{
		_Data.Clear();
		_Cursor = -1;
	}
	
	
	public T Next()
	{
		// last one?
		if( _Cursor < 1 )
		{
			// The last undrawn item sits at index 0; resetting the cursor refills the bag.
			_Cursor = _Data.Count - 1;
			return _Data[0];
		}
		
		var i = _random.Int( _Cursor + 1 );
		var value = _Data[i];
		_Data[i] = _Data[_Cursor];
		_Data[_Cursor] = value;
		--_Cursor;

		return value;
	}
	
	
	public int Size()
	{
		return _Data.Count;
	}

}
