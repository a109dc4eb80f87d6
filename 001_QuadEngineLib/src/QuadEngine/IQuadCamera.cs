using System;
using System.Runtime.InteropServices;

namespace QuadEngine
{
	/// <summary>
	/// The camera
	/// </summary>
	[ComImport, Guid("BBC0BBF2-7602-489A-BE2A-37D681B7A242"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IQuadCamera
	{
		/// <summary>
		/// Sets the camera's scale ratio
		/// </summary>
		/// <param name="scale">The scale</param>
		/// <returns>void</returns>
		/// <remarks>
		/// [native declaration] : <code>HRESULT SetScale([in] float scale );</code>
		/// </remarks>
		void SetScale(float scale);
		/// <summary>
		/// Rotates the camera's angle by the specified amount of degrees
		/// </summary>
		/// <param name="angle">The angle</param>
		/// <returns>void </returns>
		/// <remarks>
		/// [native declaration] : <code>HRESULT Rotate([in] float angle );</code>
		/// </remarks>
		void Rotate(float angle);
		/// <summary>
		/// Translates the camera's position to specified quantity
		/// </summary>
		/// <param name="distance">The distance delta</param>
		/// <returns>void an error code HRESULT is returned in case of error.</returns>
		/// <remarks>
		/// [native declaration] : <code>HRESULT Translate([in] Vec2f distance );</code>
		/// </remarks>
		void Translate(ref Vec2f distance);
		/// <summary>
		/// Resets the camera to the default state:
		///  1) Position is in topLeft part of the window
		///  2) Scale is 1.0
		///  3) Angle  is 0.0
		/// </summary>
		/// <remarks>
		/// [native declaration] : <code>HRESULT Reset();</code>
		/// </remarks>
		void Reset();
		/// <summary>
		/// Enables camera
		/// </summary>
		/// <returns>void</returns>
		/// <remarks>
		/// [native declaration] : <code>HRESULT Enable();</code>
		/// </remarks>
		void Enable();
		/// <summary>
		/// Disables camera and returns to the default state
		/// </summary>
		/// <returns>void</returns>
		/// <remarks>
		/// [native declaration] : <code>HRESULT Disable();</code>
		/// </remarks>
		void Disable();
		/// <summary>
		/// Gets the camera's position
		/// </summary>
		/// <param name="position">return value</param>
		/// <returns>the position in the Vec2f structure </returns>
		/// <remarks>
		/// [native declaration] : <code>HRESULT GetPosition([in] Vec2f * position );</code>
		/// </remarks>
		void GetPosition(out Vec2f position);
		/// <summary>
		/// Gets the camera's angle of rotation
		/// </summary>
		/// <returns>the angle in float</returns>
		/// <remarks>
		/// [native declaration] : <code>HRESULT GetAngle(...);</code>
		/// </remarks>
		[PreserveSig]
		float GetAngle();
		/// <summary>
		/// Gets a matrix of the camera's current position(it is inverted)
		/// </summary>
		/// <param name="matrix4x4">position</param>
		/// <returns>matrix</returns>
		/// <remarks>
		/// [native declaration] : <code>HRESULT GetMatrix([in] TMatrix4x4 * matrix4x4 );</code>
		/// </remarks>
		void GetMatrix(out TMatrix4x4 matrix4x4);
		/// <summary>
		/// Gets the camera's scale
		/// </summary>
		/// <remarks>
		/// [native declaration] : <code>HRESULT GetScale();</code>
		/// </remarks>
		[PreserveSig]
		float GetScale();
		/// <summary>
		/// Sets the camera's angle of rotation
		/// </summary>
		/// <param name="angle">The angle</param>
		/// <returns>void </returns>
		/// <remarks>
		/// [native declaration] : <code>HRESULT SetAngle([in] float angle );</code>
		/// </remarks>
		void SetAngle(float angle);
		/// <summary>
		/// Sets the camera's position, same to Translate
		/// </summary>
		/// <param name="position">New posotion</param>
		/// <returns>void</returns>
		/// <remarks>
		/// [native declaration] : <code>HRESULT SetPosition([in] Vec2f position );</code>
		/// </remarks>
		void SetPosition(ref Vec2f position);
		/// <summary>
		/// Translates coordinates from an abstract frame of reference(Window's client area) to a concrete frame of reference(XNA's frame of reference)
		/// </summary>
		/// <param name="vec">Abstract position</param>
		/// <param name="projectedVec">Screen(XNA) position</param>
		/// <returns>void</returns>
		/// <remarks>
		/// [native declaration] : <code>HRESULT Project([in] Vec2f vec , [in] Vec2f * projectedVec );</code>
		/// </remarks>
		void Project(ref Vec2f vec, out Vec2f projectedVec);
	}
}
