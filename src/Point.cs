/*
 * Integer 2D coordinate whose Serializable attribute lets serializers store it inside other
 * serialized objects.
 */
using System;

[Serializable]
//x = X轴左右
//y = Y轴上下
public struct Point/* 座標 */
{ 
	public int x;
	public int y;
}
