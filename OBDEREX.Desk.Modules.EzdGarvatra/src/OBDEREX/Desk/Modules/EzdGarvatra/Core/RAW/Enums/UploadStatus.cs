/*
 * Two-state upload result, where OK is the default value 0.
 */
namespace OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW.Enums;

public enum UploadStatus {
    OK,
    ERROR
}
