/*
 * Plain stand-in for FWDLL.dll, the native DLL that drives the CAN adapter and the target
 * controller behind it. Neither can be had here, so this file simulates one target in memory:
 * an update written to it is kept, and the target then answers with the file's part number and
 * the algorithm as its controller type. It exports the functions FirmwareWrapper imports.
 * Build: gcc -shared -fPIC -o FWDLL.dll FWDLL.c
 */
#include <stdio.h>
#include <string.h>

#define FWDLL_VERSION 100
#define TEXT_MAX 255

typedef void (*Callback)(int progress, const char *description, int descriptionLength);

enum Interface { NONE, CAN, UART };

static const int canSpeeds[] = { 125, 250, 500, 1000 };

static enum Interface openInterface = NONE;
static char lastError[TEXT_MAX] = "";
static Callback callback = NULL;
static int targetWritten = 0;
static char targetPartNumber[TEXT_MAX] = "";
static unsigned char targetControllerType = 0;

static void Report(int progress, const char *text)
{
    if (callback != NULL)
        callback(progress, text, (int)strlen(text));
}

static void CopyText(char *dest, const char *src, int max)
{
    if (max <= 0)
        return;
    strncpy(dest, src, (size_t)max - 1);
    dest[max - 1] = '\0';
}

static int Fail(const char *text)
{
    CopyText(lastError, text, TEXT_MAX);
    Report(-1, lastError);
    return -1;
}

static int HexByte(const char *s)
{
    unsigned int value;
    return sscanf(s, "%2x", &value) == 1 ? (int)value : -1;
}

/*
 * Reads a Motorola S-record or Intel HEX file: counts the data bytes and copies the text of the
 * S0 header record into partNumber. Returns -1 when the file can't be opened, else the number
 * of data records; *hasPartNumber tells whether an S0 record was found.
 */
static int ScanFile(const char *file, char *partNumber, int *hasPartNumber, long *dataBytes)
{
    char line[600];
    int records = 0;
    FILE *f = file != NULL ? fopen(file, "r") : NULL;
    if (f == NULL)
        return -1;
    *hasPartNumber = 0;
    *dataBytes = 0;
    partNumber[0] = '\0';
    while (fgets(line, sizeof line, f) != NULL)
    {
        int count;
        if (line[0] == 'S' && line[1] >= '0' && line[1] <= '3' && (count = HexByte(line + 2)) >= 0)
        {
            int addressBytes = line[1] == '0' ? 2 : line[1] - '0' + 1;
            int length = count - addressBytes - 1;
            if (line[1] == '0' && !*hasPartNumber)
            {
                int i, n = 0;
                for (i = 0; i < length && n < TEXT_MAX - 1; i++)
                {
                    int c = HexByte(line + 4 + 2 * (addressBytes + i));
                    if (c <= 0)
                        break;
                    partNumber[n++] = (char)c;
                }
                partNumber[n] = '\0';
                *hasPartNumber = 1;
            }
            else if (line[1] != '0' && length >= 0)
            {
                records++;
                *dataBytes += length;
            }
        }
        else if (line[0] == ':' && (count = HexByte(line + 1)) >= 0 && HexByte(line + 7) == 0)
        {
            records++;
            *dataBytes += count;
        }
    }
    fclose(f);
    return records;
}

void SetCallback(Callback callbackFunc)
{
    callback = callbackFunc;
}

int GetDllVersion(void)
{
    return FWDLL_VERSION;
}

int GetLastErrorDescription(char *errorStr)
{
    if (lastError[0] == '\0')
        return -1;
    CopyText(errorStr, lastError, TEXT_MAX);
    return 0;
}

int OpenCANCommunication(int channel, int canSpeed, int extended)
{
    char text[TEXT_MAX];
    if (canSpeed < 0 || canSpeed > 3)
    {
        snprintf(text, sizeof text, "CAN speed index %d is not supported", canSpeed);
        return Fail(text);
    }
    openInterface = CAN;
    snprintf(text, sizeof text, "CAN channel %d opened at %d kbit/s%s", channel, canSpeeds[canSpeed],
        extended ? " (extended ids)" : "");
    Report(0, text);
    return 0;
}

int OpenUARTCommunication(int port, int baudrate)
{
    char text[TEXT_MAX];
    if (port < 1)
    {
        snprintf(text, sizeof text, "COM%d can't be opened", port);
        return Fail(text);
    }
    openInterface = UART;
    snprintf(text, sizeof text, "COM%d opened at %d baud", port, baudrate == 0 ? 38400 : baudrate);
    Report(0, text);
    return 0;
}

int CloseCommunication(void)
{
    openInterface = NONE;
    return 0;
}

int ReadFilePartNumber(const char *sourceFile, char *filePartNumber, int maxPartLength)
{
    char partNumber[TEXT_MAX];
    int hasPartNumber;
    long dataBytes;
    if (ScanFile(sourceFile, partNumber, &hasPartNumber, &dataBytes) < 0)
        return Fail("update file can't be opened");
    if (!hasPartNumber)
        return Fail("no part number in update file");
    CopyText(filePartNumber, partNumber, maxPartLength);
    return 0;
}

int DetectAlgorithm(int target, const char *sourceFile)
{
    char partNumber[TEXT_MAX];
    int hasPartNumber;
    long dataBytes;
    if (target < 1)
        return Fail("no algorithm for this target");
    if (ScanFile(sourceFile, partNumber, &hasPartNumber, &dataBytes) <= 0)
        return Fail("update file holds no data");
    return target;
}

int Update(int algorithm, const char *sourceFile, unsigned int canIdTx, unsigned int canIdRx)
{
    char partNumber[TEXT_MAX];
    char text[TEXT_MAX];
    int hasPartNumber, progress;
    long dataBytes;
    (void)canIdTx;
    if (openInterface == NONE)
        return Fail("no communication interface is open");
    if (ScanFile(sourceFile, partNumber, &hasPartNumber, &dataBytes) <= 0)
        return Fail("update file holds no data");
    snprintf(text, sizeof text, "writing %ld bytes to address %u", dataBytes, (canIdRx >> 16) & 0xFFu);
    Report(0, text);
    for (progress = 10; progress <= 100; progress += 10)
    {
        snprintf(text, sizeof text, "%d%%", progress);
        Report(progress, text);
    }
    CopyText(targetPartNumber, partNumber, TEXT_MAX);
    targetControllerType = (unsigned char)algorithm;
    targetWritten = 1;
    return 0;
}

int ReadTargetPartNumber(unsigned char function, unsigned char system, unsigned char systemIndex,
    unsigned char subSystem, unsigned char subSystemIndex, unsigned char dataPoint,
    unsigned char dataElement, char *partNumber, int maxPartLength)
{
    (void)function; (void)system; (void)systemIndex; (void)subSystem;
    (void)subSystemIndex; (void)dataPoint; (void)dataElement;
    if (openInterface == NONE || !targetWritten)
        return Fail("no answer from target");
    CopyText(partNumber, targetPartNumber, maxPartLength);
    return 0;
}

int ReadTargetControllerType(unsigned char function, unsigned char system, unsigned char systemIndex,
    unsigned char subSystem, unsigned char subSystemIndex, unsigned char dataPoint,
    unsigned char dataElement, unsigned char *controllerType)
{
    (void)function; (void)system; (void)systemIndex; (void)subSystem;
    (void)subSystemIndex; (void)dataPoint; (void)dataElement;
    if (openInterface == NONE || !targetWritten)
        return Fail("no answer from target");
    *controllerType = targetControllerType;
    return 0;
}
