using System;
using System.IO;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

#nullable enable

internal sealed class Cursor2 : CloneableSettings {
 private int positionX;
 private int positionY;
 private FrameDisposal mode;
 public Cursor2() {
 }

 private Cursor2(Cursor2 other) {
  SetPositionX(other.GetPositionX());
  SetPositionY(other.GetPositionY());
  SetMode(other.GetMode());
 }

 public int GetPositionX() {
  return positionX;
 }

 public void SetPositionX(int value) {
  positionX = value;
 }

 public int GetPositionY() {
  return positionY;
 }

 public void SetPositionY(int value) {
  positionY = value;
 }

 public FrameDisposal GetMode() {
  return mode;
 }

 public void SetMode(FrameDisposal value) {
  mode = value;
 }

 /// <summary>
 /// Returns an independent copy holding the same position and mode.
 /// </summary>
 public CloneableSettings Chain() {
  return new Cursor2(this);
 }
}
