/*
 * Flag set where Created (1) and Approved (2) combine into CreatedAndApproved (3).
 */
using System;

[Flags]
internal enum ApprovalState
{
  None = 0,
  Created = 1,
  Approved = 2,
  CreatedAndApproved = Approved | Created, // 0x00000003
}
