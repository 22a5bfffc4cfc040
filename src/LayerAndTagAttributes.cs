/*
 * Declares two empty PropertyAttribute markers, Layer and Tag, for serialized fields.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public class LayerAttribute : PropertyAttribute {}
public class TagAttribute : PropertyAttribute {}
