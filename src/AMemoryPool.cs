/*
 * Keeps a stack of reusable objects made by a factory the caller supplies. It creates iCount of
 * them at construction and another iCount each time pop finds the stack empty.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;


//
//    Container of memory container
//	
public class AMemoryPool< T > where T : class 
{
	public delegate	T	Constructor();
	
	private Constructor			m_FuncCreator;
	private int					m_iIncreaseCount;
	private Stack<T>			m_kObjects;
	
	public AMemoryPool(  int iCount, Constructor FuncCreator ) 
	{
		m_iIncreaseCount            = iCount;
		m_FuncCreator               = FuncCreator;
		m_kObjects 	                = new Stack<T>( iCount );
		Allocate(); 
	}
	
	private void Allocate() 		
	{
		for( int i = 0; i < m_iIncreaseCount; i++ )
			m_kObjects.Push( m_FuncCreator() );
	}

	public T pop()
	{ 
	    // With iCount 0, Allocate adds nothing, so Stack.Pop on the empty stack throws
	    // InvalidOperationException.
	    if ( 0 >= m_kObjects.Count )    
	        Allocate(); 		
	    
		return m_kObjects.Pop(); 
	}

	public void push( T obj )
	{ 
		// Anything pushed is accepted, so the stack can grow past the allocated count.
		m_kObjects.Push( obj ); 
	}
};
