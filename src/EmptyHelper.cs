/*
 * Declares an internal class with no fields, methods or state.
 */
using UnityEngine;

class EmptyHelper {
}
